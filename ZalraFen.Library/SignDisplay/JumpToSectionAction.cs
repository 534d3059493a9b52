/*
 * An action that asks the play engine to jump to the section with the stored name when it runs; a
 * null engine does nothing.
 */
using System;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Action to jump to a specific section
    /// </summary>
    public class JumpToSectionAction : ISignageAction
    {
        private string sectionName = string.Empty;

        public JumpToSectionAction(string sectionName)
        {
            this.sectionName = sectionName;
        }

        public void DoAction(IPlayEngine engine)
        {
            if (engine != null)
            {
                engine.JumpToSectionNamed(sectionName);
            }
        }
    }
}
