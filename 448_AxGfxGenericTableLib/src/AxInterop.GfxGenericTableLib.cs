/*
 * Turns COM event callbacks from the generic table control into .NET events. The multicaster
 * implements the COM event interface, packs each callback's arguments into an event-argument
 * object, and passes it to the owning AxJalvetroGenericTable's raise method, with that control as
 * sender. Warning 1591, for missing XML doc comments, is turned off for these declarations and
 * restored at the end.
 */
#pragma warning disable 1591

namespace AxGfxGenericTableLib {
    
    
    public class _IGenericTableEvents_ComboBoxChangeEventEvent {
        
        public int col;
        
        public int row;
        
        /// <summary>
        /// Combo box index exactly as COM supplied it; it is not checked or adjusted.
        /// </summary>
        public int selectIndex;
        
        public _IGenericTableEvents_ComboBoxChangeEventEvent(int col, int row, int selectIndex) {
            this.col = col;
            this.row = row;
            this.selectIndex = selectIndex;
        }
    }

    /// <summary>
    /// With ClassInterfaceType.None, no class interface is generated, so COM sees this object only
    /// through _IGenericTableEvents.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxJalvetroGenericTableEventMulticaster : GfxGenericTableLib._IGenericTableEvents {
        
        /// <summary>
        /// Every event is raised on this control, so handlers see the control and not the
        /// multicaster as sender.
        /// </summary>
        private AxJalvetroGenericTable parent;
        
        public AxJalvetroGenericTableEventMulticaster(AxJalvetroGenericTable parent) {
            this.parent = parent;
        }
        
        public virtual void ChangeEvent(int col, int row) {
            _IGenericTableEvents_ChangeEventEvent e = 
                new _IGenericTableEvents_ChangeEventEvent(col, row);
            this.parent.RaiseOnChangeEvent(this.parent, e);
        }
        
        public virtual void ComboBoxChangeEvent(int col, int row, int selectIndex) {
            _IGenericTableEvents_ComboBoxChangeEventEvent e = 
                new _IGenericTableEvents_ComboBoxChangeEventEvent(col, row, selectIndex);
            this.parent.RaiseOnComboBoxChangeEvent(this.parent, e);
        }
    }
    
    /// <summary>
    /// Handler signatures that subscribers to the control's change events must match.
    /// </summary>
    public delegate void _IGenericTableEvents_ChangeEventEventHandler(object sender, _IGenericTableEvents_ChangeEventEvent e);
    
    public delegate void _IGenericTableEvents_ComboBoxChangeEventEventHandler(object sender, _IGenericTableEvents_ComboBoxChangeEventEvent e);
}
#pragma warning restore 1591
