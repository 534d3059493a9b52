using System.Collections.Generic;
using System.Linq;
using ZalraFen.Library.Resources;

namespace ZalraFen.Library.SignDisplay
{
    /// <summary>
    /// Class representing a Bundle's Play State.
    /// </summary>
    public class BundlePlayState
    {
        #region Private Fields

        /// <summary>
        /// Used as a stack whose last element is the top.
        /// </summary>
        private List<SequencePlayState> sequenceStates = new List<SequencePlayState>();

        #endregion Private Fields

        #region Public API Properties

        /// <summary>
        /// Gets the Bundle that the play state applies to.
        /// </summary>
        public Bundle Bundle { get; private set; }

        public int SequenceStatesCount
        {
            get { return this.sequenceStates.Count; }
        }

        /// <summary>
        /// Gets the top-most SequencePlayState
        /// </summary>
        public SequencePlayState TopItem
        {
            // Null when the stack is empty.
            get { return this.sequenceStates.LastOrDefault(); }
        }

        /// <summary>
        /// Gets a value indicating whether the stack is empty.
        /// </summary>
        public bool IsEmpty
        {
            get { return this.sequenceStates.Count == 0; }
        }

        #endregion Public API Properties

        #region Public API Methods

        /// <summary>
        /// Clear the stack.
        /// </summary>
        public void Clear()
        {
            this.sequenceStates.Clear();
        }

        /// <summary>
        /// Reset the player for a new Bundle.
        /// </summary>
        /// <param name="bundle"></param>
        public void ResetForBundle(Bundle bundle)
        {
            this.Clear();
            // All sequence states are dropped, so the stack only ever holds states for the current
            // Bundle.
            this.Bundle = bundle;
        }

        /// <summary>
        /// Gets the sequence play state at the specified index.
        /// </summary>
        /// <param name="index">The index of the sequence play state to return</param>
        /// <returns>The sequence play state at the specified index.</returns>
        public SequencePlayState GetSequenceState(int index)
        {
            // Index 0 is the bottom of the stack. An out-of-range index returns null instead of
            // throwing.
            return this.sequenceStates.ElementAtOrDefault(index);
        }

        /// <summary>
        /// Adds a new SequencePlayState to the top of the stack, and optionally removes the top-most item.
        /// </summary>
        /// <param name="sequencePlayState"></param>
        public void Add(SequencePlayState sequencePlayState, bool push)
        {
            // With push false the top is replaced. On an empty stack both modes simply push. So
            // Add leaves one more item, or the same count when it replaces.
            if (!push && !this.IsEmpty)
            {
                // Remove the top of the stack before adding the new item
                this.Pop();
            }

            this.Push(sequencePlayState);
        }

        /// <summary>
        /// Add a new SequencePlayState to the top of the stack.
        /// </summary>
        /// <param name="sequencePlayState"></param>
        public void Push(SequencePlayState sequencePlayState)
        {
            sequenceStates.Add(sequencePlayState);
        }

        /// <summary>
        /// Remove the top-most SequencePlayState.
        /// </summary>
        /// <returns>The removed SequencePlayState.</returns>
        public SequencePlayState Pop()
        {
            SequencePlayState item = null;
            // Popping an empty stack returns null and changes nothing.
            if (!this.IsEmpty)
            {
                item = this.sequenceStates.LastOrDefault();
                this.sequenceStates.RemoveAt(this.sequenceStates.Count - 1);
            }

            return item;
        }

        #endregion Public API Methods
    }
}
