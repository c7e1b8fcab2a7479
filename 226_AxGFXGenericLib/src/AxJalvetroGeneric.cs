// Stand-in for the aximp wrapper of the native Jalvetro generic graph ActiveX control (the control cannot be hosted here): a plain control that raises the control's mouse events.
using System;

namespace AxGFXGenericLib {
    /// <summary>
    /// Takes the place of the generic graph control; the event multicaster raises its events.
    /// </summary>
    public class AxJalvetroGeneric : System.Windows.Forms.Control {

        public event _IJalvetroGenericEvents_MouseLButtonDownEventHandler MouseLButtonDown;

        public event _IJalvetroGenericEvents_MouseMoveEventHandler MouseMoveEvent;

        public event _IJalvetroGenericEvents_MouseLButtonUpEventHandler MouseLButtonUp;

        public event EventHandler MouseLeaveEvent;

        public event _IJalvetroGenericEvents_MouseDblClickEventHandler MouseDblClick;

        internal void RaiseOnMouseLButtonDown(object sender, _IJalvetroGenericEvents_MouseLButtonDownEvent e) {
            if (MouseLButtonDown != null) {
                MouseLButtonDown(sender, e);
            }
        }

        internal void RaiseOnMouseMoveEvent(object sender, _IJalvetroGenericEvents_MouseMoveEvent e) {
            if (MouseMoveEvent != null) {
                MouseMoveEvent(sender, e);
            }
        }

        internal void RaiseOnMouseLButtonUp(object sender, _IJalvetroGenericEvents_MouseLButtonUpEvent e) {
            if (MouseLButtonUp != null) {
                MouseLButtonUp(sender, e);
            }
        }

        internal void RaiseOnMouseLeaveEvent(object sender, EventArgs e) {
            if (MouseLeaveEvent != null) {
                MouseLeaveEvent(sender, e);
            }
        }

        internal void RaiseOnMouseDblClick(object sender, _IJalvetroGenericEvents_MouseDblClickEvent e) {
            if (MouseDblClick != null) {
                MouseDblClick(sender, e);
            }
        }
    }
}
