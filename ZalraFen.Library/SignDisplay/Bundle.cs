/*
 * Holds sequence packages by name and tracks which one is the main sequence. Packages added
 * through AddSequencePackage can be looked up by name later; the package given to the constructor
 * only becomes MainSequence and is not put in the lookup map.
 */
using System.Collections.Generic;
using ZalraFen.Library.Resources;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Class representing a loaded ZalraFen manifest.
    /// </summary>
    public class Bundle
    {
        #region Fields

        private Dictionary<string, SequencePackage> map = new Dictionary<string, SequencePackage>();

        #endregion Fields

        #region Constructors

        public Bundle(SequencePackage sequencePackage)
        {
            this.MainSequence = sequencePackage;
        }

        #endregion Constructors

        #region Public API Properties

        public SequencePackage MainSequence { get; private set; }

        #endregion Public API Properties

        #region Public API Methods

        public void AddSequencePackage(SequencePackage sequencePackage, bool setAsMain)
        {
            if (sequencePackage != null)
            {
                // A package whose name is already in the map replaces the stored one after a
                // warning is logged; a null package is ignored without any message.
                if (map.ContainsKey(sequencePackage.Name))
                {
                    string message = string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.Resources.OverwritingSequenceFormat, sequencePackage.Name);
                    ZalrafenStateManager.Instance.LogWarning(message);
                }
                map[sequencePackage.Name] = sequencePackage;

                if (setAsMain)
                {
                    this.MainSequence = sequencePackage;
                }
            }
        }

        public SequencePackage GetSequencePackage(string name)
        {
            // Dictionary indexer: an unknown name throws KeyNotFoundException rather than
            // returning null.
            return map[name];
        }

        #endregion Public API Methods
    }
}
