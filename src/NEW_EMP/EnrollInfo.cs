namespace NEW_EMP
{
    /// <summary>
    /// A text about the employee's enrollment, with an editor for it
    /// </summary>
    public abstract class EnrollInfo
    {
        protected Employee emp_ = null;

        public EnrollInfo(Employee emp)
        {
            emp_ = emp;
        }

        public abstract string Text { get; }

        /// <summary>
        /// True tells the caller to reload the employee's views.
        /// </summary>
        public abstract bool OpenEditor();
    }
}
