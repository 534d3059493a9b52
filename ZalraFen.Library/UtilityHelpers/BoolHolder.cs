namespace ZalraFen.Library.UtilityHelpers
{
    /// <summary>
    /// Holds an instance of true or false
    /// </summary>
    public class BoolHolder
    {
        /// <summary>
        /// Wrapping the bool in a class lets every holder of the same instance see a value set by
        /// any of them, where a plain bool would be copied.
        /// </summary>
        private bool value;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoolHolder"/> class.
        /// </summary>
        /// <param name="initialValue">if set to <c>true</c> [initial value].</param>
        public BoolHolder(bool initialValue)
        {
            value = initialValue;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns>True or False value</returns>
        public bool GetValue()
        {
            return value;
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        public void SetValue(bool value)
        {
            this.value = value;
        }
    }
}
