namespace SignTool
{
    /// <summary>
    /// An item of a list box or combo box overlay: the text it shows and the export value the PDF
    /// field stores for it.
    /// </summary>
    public class ListBoxItem
    {
        /// <summary>
        /// To get or set the text shown in the list
        /// </summary>
        public string ItemText { get; set; }
        /// <summary>
        /// To get or set the export value of the item
        /// </summary>
        public string ItemValue { get; set; }

        /// <summary>
        /// The list shows the item text.
        /// </summary>
        public override string ToString()
        {
            return ItemText;
        }
    }
}
