namespace SolviVan {
    /// <summary>
    /// Values start at 1, so a default zero matches no editor.
    /// </summary>
    public enum EditorType {
        PathEditor = 1,
        TextEditor = 2,
        RadiobuttonEditor = 3,
        ComboboxEditor = 4,
        SelectionEditor = 5,
        CheckBoxEditor = 6
    }
}
