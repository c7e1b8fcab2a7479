/*
 * Receives mouse notifications from the COM control through the _IJalvetroGenericEvents interface
 * and turns each into a .NET event on the owning AxJalvetroGeneric wrapper. Each callback that
 * carries pressure wraps that int in a small argument object and passes it to the parent's
 * matching Raise method, with the parent as sender. MouseLeave passes a plain EventArgs instead.
 * The four delegate types give handlers for those argument objects their signatures.
 */
using GFXGenericLib;
using System;

namespace AxGFXGenericLib {
    /// <summary>
    /// Each argument class holds only the pressure from the COM callback, stored in a public field
    /// that can be changed.
    /// </summary>
    public class _IJalvetroGenericEvents_MouseLButtonDownEvent {
        public int pressure;
        public _IJalvetroGenericEvents_MouseLButtonDownEvent(Int32 pressure) {
            this.pressure = pressure;
        }
    }

    public class _IJalvetroGenericEvents_MouseMoveEvent {
        public int pressure;
        public _IJalvetroGenericEvents_MouseMoveEvent(Int32 pressure) {
            this.pressure = pressure;
        }
    }

    public class _IJalvetroGenericEvents_MouseLButtonUpEvent {
        public int pressure;
        public _IJalvetroGenericEvents_MouseLButtonUpEvent(Int32 pressure) {
            this.pressure = pressure;
        }
    }

    public class _IJalvetroGenericEvents_MouseDblClickEvent {
        public int pressure;
        public _IJalvetroGenericEvents_MouseDblClickEvent(Int32 pressure) {
            this.pressure = pressure;
        }
    }

    /// <summary>
    /// ClassInterfaceType.None exposes no generated class interface, so COM reaches this sink only
    /// through _IJalvetroGenericEvents and its dispatch matches that interface.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxJalvetroGenericEventMulticaster : _IJalvetroGenericEvents {
        /// <summary>
        /// The wrapper that receives every forwarded event, assigned in the constructor and used as
        /// both target and sender.
        /// </summary>
        AxJalvetroGeneric parent;

        public AxJalvetroGenericEventMulticaster(AxJalvetroGeneric parent) {
            this.parent = parent;
        }

        /// <summary>
        /// For example, a COM call MouseLButtonDown(7) builds an argument whose pressure is 7, then
        /// raises the parent's left-button-down event.
        /// </summary>
        public virtual void MouseLButtonDown(int pressure) {
            _IJalvetroGenericEvents_MouseLButtonDownEvent e = new _IJalvetroGenericEvents_MouseLButtonDownEvent(pressure);
            parent.RaiseOnMouseLButtonDown(parent, e);
        }

        public virtual void MouseMove(int pressure) {
            _IJalvetroGenericEvents_MouseMoveEvent e = new _IJalvetroGenericEvents_MouseMoveEvent(pressure);
            parent.RaiseOnMouseMoveEvent(parent, e);
        }

        public virtual void MouseLButtonUp(int pressure) {
            _IJalvetroGenericEvents_MouseLButtonUpEvent e = new _IJalvetroGenericEvents_MouseLButtonUpEvent(pressure);
            parent.RaiseOnMouseLButtonUp(parent, e);
        }

        /// <summary>
        /// MouseLeave has no pressure value, so an empty EventArgs takes the place of a dedicated
        /// argument class.
        /// </summary>
        public virtual void MouseLeave() {
            EventArgs e = new EventArgs();
            parent.RaiseOnMouseLeaveEvent(parent, e);
        }

        public virtual void MouseDblClick(int pressure) {
            _IJalvetroGenericEvents_MouseDblClickEvent e = new _IJalvetroGenericEvents_MouseDblClickEvent(pressure);
            parent.RaiseOnMouseDblClick(parent, e);
        }
    }

    /// <summary>
    /// Handlers get the wrapper as sender, because the multicaster passes its parent, plus the
    /// matching argument class.
    /// </summary>
    public delegate void _IJalvetroGenericEvents_MouseDblClickEventHandler(object sender, _IJalvetroGenericEvents_MouseDblClickEvent e);

    public delegate void _IJalvetroGenericEvents_MouseLButtonDownEventHandler(object sender, _IJalvetroGenericEvents_MouseLButtonDownEvent e);

    public delegate void _IJalvetroGenericEvents_MouseLButtonUpEventHandler(object sender, _IJalvetroGenericEvents_MouseLButtonUpEvent e);

    public delegate void _IJalvetroGenericEvents_MouseMoveEventHandler(object sender, _IJalvetroGenericEvents_MouseMoveEvent e);
}
