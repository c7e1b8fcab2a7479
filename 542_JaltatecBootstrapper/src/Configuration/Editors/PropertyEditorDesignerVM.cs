/*
 * Turns a designed property definition into a runtime property view model. EditorType picks which
 * view model GetProperty creates, Default seeds its value or preselection, and Options supplies
 * the choices for the radio, combobox and selection editors. Options is built lazily with one
 * entry taken from Default unless a list was passed in. The add and remove commands edit that list
 * in place. GetProperty copies the options into new Option objects, so later designer edits leave
 * the returned items untouched.
 */
namespace Jaltatec.Bootstrapper.Configuration.Editors
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows.Input;

	using GalaSoft.MvvmLight;
	using GalaSoft.MvvmLight.Command;

	using Jaltatec.Bootstrapper.Configuration.Interfaces;

	using SolviVan;

	public class PropertyEditorDesignerVM : EditorDesignerVM
	{
	    private BindingList<OptionsVM> _options;

	    public PropertyEditorDesignerVM(IList<OptionsVM> options)
	        : this()
	    {
	        this._options = new BindingList<OptionsVM>(options);
	    }

	    public PropertyEditorDesignerVM()
	    {
	        this.Selections = new ObservableCollection<OptionsVM>();
            // Reading Options here first builds the default list if none exists, so the first Add
            // on a fresh designer yields two entries: the Default one and a blank one.
            this.AddOption = new RelayCommand(() => { this.Options.Add(new OptionsVM()); this.OnPropertyChanged(nameof(this.Options)); });
            this.RemoveOption = new RelayCommand<OptionsVM>(o => { this.Options.Remove(o); });
	    }

	    public IEnumerable<EditorType> EditorTypes => Enum.GetValues(typeof(EditorType)).Cast<EditorType>();

	    /// <summary>
	    /// Built from Default on first read, so changing Default later does not update that entry.
	    /// </summary>
	    public BindingList<OptionsVM> Options
	        => this._options ?? (this._options = new BindingList<OptionsVM> { new OptionsVM() { Description = this.Default, DisplayValue = this.Default, Value = this.Default } });

        public ICommand AddOption { get; }

        public ICommand RemoveOption { get; }

        public ObservableCollection<OptionsVM> Selections { get; private set; }

	    public override IPropertyBase GetProperty(string packageId)
	    {
		    this.PackageId = packageId;
            switch (this.EditorType)
            {
                case EditorType.Path:
		            var pathProperty = this.Create<PathPropertyVM>();
		            pathProperty.SelectedPath = this.Default;
		            return pathProperty;
				case EditorType.Text:
				    var textProperty = this.Create<TextPropertyVM>();
					textProperty.Text = this.Default;
				    return textProperty;
                case EditorType.Radiobuttons:
                    RadioPropertyVM radioProperty = this.Create<RadioPropertyVM>();
					radioProperty.Items = this.Options.Select(o => new Option { Description = o.Description, DisplayValue = o.DisplayValue, Value = o.Value }).ToList();
		            // Picks the first option whose Value equals Default, or null if none matches;
		            // with values A and B and Default B, B is selected.
		            radioProperty.SelectedItem = radioProperty.Items.FirstOrDefault(e => e.Value == this.Default);
					return radioProperty;
                case EditorType.Combobox:
                    var comboboxProperty = this.Create<ComboboxPropertyVM>();
					comboboxProperty.Items = this.Options.Select(o => new Option { Description = o.Description, DisplayValue = o.DisplayValue, Value = o.Value }).ToList();
		            comboboxProperty.SelectedItem = comboboxProperty.Items.FirstOrDefault(e => e.Value == this.Default);
					return comboboxProperty;
                case EditorType.Selection:
                    var selectionProperty = this.Create<SelectionPropertyVM>();
                    selectionProperty.Items = this.Options.Select(o => new Option { Description = o.Description, DisplayValue = o.DisplayValue, Value = o.Value }).ToList();
                    // Every option whose Value equals Default is preselected, so duplicate values
                    // give several selections.
                    selectionProperty.SelectedItems = selectionProperty.Items.Where(e => e.Value == this.Default).ToList();
                    return selectionProperty;
                case EditorType.CheckMark:
                    var checkMarkPropertyVM = this.Create<CheckMarkPropertyVM>();
                    return checkMarkPropertyVM;
                default:
                    throw new ArgumentOutOfRangeException();
		    }
	    }
	}
}
