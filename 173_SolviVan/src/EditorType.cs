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
        CheckBoxEditor = 6,
        // The bootstrapper's serializers, builders and view models name the same six editors
        // in other ways; any of the names reads back as its editor.
        Path = PathEditor, dir = PathEditor, Directory = PathEditor, BrowseDialog = PathEditor,
        Text = TextEditor, TextBox = TextEditor, textbox = TextEditor,
        RadioButton = RadiobuttonEditor, radio = RadiobuttonEditor, Radiobuttons = RadiobuttonEditor,
        Combobox = ComboboxEditor, combobox = ComboboxEditor, Enum = ComboboxEditor,
        Selection = SelectionEditor, selection = SelectionEditor,
        CheckMark = CheckBoxEditor, checkmark = CheckBoxEditor, CheckBox = CheckBoxEditor, CheckmarkEditor = CheckBoxEditor
    }
}
