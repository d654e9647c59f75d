/*
 * Docks a form as a shell application bar along the top of the primary screen, so Windows keeps
 * that strip free for it. Register announces the window with ABM_NEW and positions it at once.
 * SetPosition negotiates the rectangle with the shell and moves the form there, and Unregister,
 * also run by Dispose, removes the reservation. The _registered flag makes each call idempotent
 * and turns the position calls into no-ops outside registration.
 */
namespace OfficeTab {
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Регистрация окна как AppBar: Windows резервирует под него полосу
    /// экрана, и развёрнутые окна не налезают на панель. Callback –
    /// сообщение окна (RegisterWindowMessage), прилетающее при
    /// AppBar-событиях: скрытие панели, перезапрос положения и т.п.
    /// </summary>
    public sealed class AppBar : IDisposable {
        private readonly Form _form;
        private readonly int _height;
        private bool _registered;

        /// <summary>Сообщение AppBar-callback'а; обработка – в окне панели.</summary>
        public readonly int CallbackMessage;

        public AppBar(Form form, int height) {
            _form = form;
            _height = height;
            // RegisterWindowMessage returns the same id for the same string within a session, so
            // the panel window can match incoming messages against this value.
            CallbackMessage = NativeMethods.RegisterWindowMessage("OfficeTab_AppBarMessage");
        }

        public bool IsRegistered { get { return _registered; } }

        /// <summary>
        /// Reading _form.Handle creates the window handle if it does not exist yet, so every
        /// message carries the real window.
        /// </summary>
        private APPBARDATA NewData() {
            return new APPBARDATA {
                cbSize = Marshal.SizeOf(typeof(APPBARDATA)),
                hWnd = _form.Handle,
                uCallbackMessage = CallbackMessage,
            };
        }

        public void Register() {
            if (_registered) return;
            APPBARDATA ab = NewData();
            NativeMethods.SHAppBarMessage(NativeMethods.ABM_NEW, ref ab);
            _registered = true;
            SetPosition();
        }

        public void Unregister() {
            if (!_registered) return;
            APPBARDATA ab = NewData();
            NativeMethods.SHAppBarMessage(NativeMethods.ABM_REMOVE, ref ab);
            _registered = false;
        }

        public void SetPosition() {
            if (!_registered) return;
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            APPBARDATA ab = NewData();
            ab.uEdge = NativeMethods.ABE_TOP;
            ab.rc.Left = bounds.Left;
            ab.rc.Right = bounds.Right;
            ab.rc.Top = bounds.Top;
            ab.rc.Bottom = bounds.Top + _height;
            // ABM_QUERYPOS may move the proposed rectangle to avoid other bars. On a 1920×1080
            // screen with a height of 32, the proposal is (0,0)-(1920,32). If the shell moves the
            // top to 40, the next line sets the bottom to 72.
            NativeMethods.SHAppBarMessage(NativeMethods.ABM_QUERYPOS, ref ab);
            // про согласование не спорим: резервируем запрошенную полосу
            ab.rc.Bottom = ab.rc.Top + _height;
            NativeMethods.SHAppBarMessage(NativeMethods.ABM_SETPOS, ref ab);
            // The form takes exactly the rectangle the shell accepted, so its height always equals
            // _height.
            _form.Bounds = new Rectangle(ab.rc.Left, ab.rc.Top, ab.rc.Right - ab.rc.Left, ab.rc.Bottom - ab.rc.Top);
        }

        /// <summary>Ответить на ABN_POSCHANGED – перезапросить положение.</summary>
        public void NotifyWindowPosChanged() {
            if (!_registered) return;
            APPBARDATA ab = NewData();
            NativeMethods.SHAppBarMessage(NativeMethods.ABM_WINDOWPOSCHANGED, ref ab);
        }

        public void Dispose() { Unregister(); }
    }
}
