using System;
using System.Windows.Forms;

namespace Utils.Dialog
{
    /// <summary>
    /// Asks a date; with UseEmpty the date may be cleared, and then it is null
    /// </summary>
    public class AskDate : AskForm
    {
        private DateTimePicker picker_ = new DateTimePicker();

        public AskDate()
        {
            Text = "Date";
            picker_.Format = DateTimePickerFormat.Short;
            Build(picker_);
        }

        public bool UseEmpty
        {
            get { return picker_.ShowCheckBox; }
            set { picker_.ShowCheckBox = value; }
        }

        public DTime Date
        {
            get { return UseEmpty && !picker_.Checked ? null : new DTime(picker_.Value.Date); }
            set
            {
                picker_.Checked = value != null;
                if (value != null) picker_.Value = value.Value;
            }
        }
    }
}
