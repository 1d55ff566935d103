/*
 * Shows the given items in a list box and gives back the selected one; a double-click on an item
 * confirms like Ok.
 */
using System.Windows.Forms;

namespace Utils.Dialog
{
    /// <summary>
    /// Asks for one of the items
    /// </summary>
    public class AskItem : AskForm
    {
        private ListBox list_ = new ListBox();

        /// <summary>
        /// The list shows each item's Name.
        /// </summary>
        public AskItem(KeyItem[] items) : this(items, null, "Name")
        {
        }

        public AskItem(KeyItem[] items, string valueMember, string displayMember)
        {
            Text = "Choose";
            list_.Height = 200;
            list_.Items.AddRange(items);
            list_.DisplayMember = displayMember;
            // ValueMember is set only when given.
            if (valueMember != null) list_.ValueMember = valueMember;
            // A double-click on empty space, with nothing selected, does not close.
            list_.DoubleClick += (s, e) => { if (list_.SelectedItem != null) DialogResult = DialogResult.OK; };
            Build(list_);
        }

        public object Value
        {
            // Null when nothing is selected.
            get { return list_.SelectedItem; }
            set { list_.SelectedItem = value; }
        }

        public KeyItem KeyItemValue
        {
            // Null when nothing is selected or the selection is not a KeyItem.
            get { return Value as KeyItem; }
            set { Value = value; }
        }
    }
}
