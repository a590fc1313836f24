using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Reflection;


namespace System.Windows.Forms {

	/// <summary>
	/// Hosts the native htmlview.dll viewer as a child window of ParentForm. The native window is
	/// placed by this class's own Left, Top, Width and Height, not by the Control's.
	/// </summary>
	public class HtmlViewer : Control
	{
		#region Html control win32 API constants

		private const uint SW_SHOW = 5;
		private const uint SW_HIDE = 0;
		private const uint SW_NORMAL = 1;

		/// <c>#define</c> <c>DTM_ADDTEXT</c> <c>(WM_USER+101)</c>
		private const uint DTM_ADDTEXT = (WM_USER + 101);
		/// <c>#define</c> <c>DTM_ADDTEXTW</c> <c>(WM_USER+102)</c>
		private const uint DTM_ADDTEXTW = (WM_USER + 102);
		/// <c>#define</c> <c>DTM_SETIMAGE</c> <c>(WM_USER+103)</c>
		private const uint DTM_SETIMAGE = (WM_USER + 103);
		/// <c>#define</c> <c>DTM_ENDOFSOURCE</c> <c>(WM_USER+104)</c>
		private const uint DTM_ENDOFSOURCE = (WM_USER + 104);
		/// <c>#define</c> <c>DTM_ANCHOR</c> <c>(WM_USER+105)</c>
		private const uint DTM_ANCHOR = (WM_USER + 105);
		/// <c>#define</c> <c>DTM_ANCHORW</c> <c>(WM_USER+106)</c>
		private const uint DTM_ANCHORW = (WM_USER + 106);
		/// <c>#define</c> <c>DTM_ENABLESHRINK</c> <c>(WM_USER+107)</c>
		private const uint DTM_ENABLESHRINK = (WM_USER + 107);
		/// <c>#define</c> <c>DTM_FITTOWINDOW</c> <c>(WM_USER+108)</c>
		private const uint DTM_FITTOWINDOW = (WM_USER + 108);
		/// <c>#define</c> <c>DTM_SCROLLINTOVIEW</c> <c>(WM_USER+109)</c>
		private const uint DTM_SCROLLINTOVIEW = (WM_USER + 109);
		/// <c>#define</c> <c>DTM_IMAGEFAIL</c> <c>(WM_USER+110)</c>
		private const uint DTM_IMAGEFAIL = (WM_USER + 110);
		/// <c>#define</c> <c>DTM_REALLYDONE</c> <c>(WM_USER+111)</c>
		private const uint DTM_REALLYDONE = (WM_USER + 111);
		/// <c>#define</c> <c>DTM_SELECTALL</c> <c>(WM_USER+111)</c>
		private const uint DTM_SELECTALL = (WM_USER + 111);
		/// <c>#define</c> <c>DTM_ISSELECTION</c> <c>(WM_USER+112)</c>
		private const uint DTM_ISSELECTION = (WM_USER + 112);
		/// <c>#define</c> <c>DTM_CLEAR</c> <c>(WM_USER+113)</c>
		private const uint DTM_CLEAR = (WM_USER + 113);
		/// <c>#define</c> <c>DTM_ENABLECLEARTYPE</c> <c>(WM_USER+114)</c>
		private const uint DTM_ENABLECLEARTYPE = (WM_USER + 114);
		/// <c>#define</c> <c>DTM_ENABLESCRIPTING</c> <c>(WM_USER+115)</c>
		private const uint DTM_ENABLESCRIPTING = (WM_USER + 115);
		/// <c>#define</c> <c>DTM_ZOOMLEVEL</c> <c>(WM_USER+116)</c>
		private const uint DTM_ZOOMLEVEL = (WM_USER + 116);
		/// <c>#define</c> <c>DTM_LAYOUTWIDTH</c> <c>(WM_USER+117)</c>
		private const uint DTM_LAYOUTWIDTH = (WM_USER + 117);
		/// <c>#define</c> <c>DTM_LAYOUTHEIGHT</c> <c>(WM_USER+118)</c>
		private const uint DTM_LAYOUTHEIGHT = (WM_USER + 118);
		/// <c>#define</c> <c>WM_VSCROLL</c> <c>277</c>
		private const uint WM_VSCROLL = (277);
		/// <c>#define</c> <c>GW_CHILD</c> <c>5</c>
		private const uint GW_CHILD = 5;
		/// <c>#define</c> <c>SB_PAGEDOWN</c> <c>3</c>
		private const uint SB_PAGEDOWN = 3;
		/// <c>#define</c> <c>SB_PAGEUP</c> <c>2</c>
		private const uint SB_PAGEUP = 2;
		/// <c>#define</c> <c>WM_COMMAND</c> <c>273</c>
		private const uint WM_COMMAND = (273);
		/// <c>#define</c> <c>WS_CHILD</c> <c>0x40000000</c>
		private const uint WS_CHILD = (0x40000000);
		/// <c>#define</c> <c>WS_VISIBLE</c> <c>0x10000000L</c>
		private const uint WS_VISIBLE = (0x10000000);
		/// <c>#define</c> <c>WS_VSCROLL</c> <c>0x00200000L</c>
		private const uint WS_VSCROLL = (0x00200000);
		/// <c>#define</c> <c>WS_CLIPSIBLINGS</c> <c>0x04000000L</c>
		private const uint WS_CLIPSIBLINGS = (0x04000000);
		/// <c>#define</c> <c>WM_USER</c> <c>0x0400</c>
		private const uint WM_USER = (0x0400);
		/// <c>#define</c> <c>WS_BORDER</c> <c>0x00800000L</c>
		private const uint WS_BORDER = (0x00800000);
		/// <c>#define</c> <c>WM_SETTEXT</c> <c>0x000C</c>
		private const uint WM_SETTEXT = (0x000C);
		/// <c>#define</c> <c>WS_HSCROLL</c> <c>0x00100000L</c>
		private const uint WS_HSCROLL = (0x00100000);

		#endregion

		#region Html control win32 API signatures

		/// <summary>
		/// Finds a top-level window by its title. It gives IntPtr.Zero when none matches.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint="FindWindowW", SetLastError=true)]
		private static extern IntPtr FindWindowCE(string lpClassName, string lpWindowName);
		
		/// <summary>
		/// Called before CreateWindow so that the "DISPLAYCLASS" window class can be used for this
		/// instance.
		/// </summary>
		[DllImport("htmlview.dll", SetLastError=true)]
		private static extern bool InitHTMLControl( IntPtr hinst );

		[DllImport("coredll.dll", EntryPoint="LoadLibraryW", SetLastError=true)]
		private static extern IntPtr LoadLibrary( string lpszLib );

		/// <summary>
		/// Each integer argument is passed as an IntPtr, which matches the native 32-bit values
		/// only where pointers are 32 bits.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint="CreateWindowExW", SetLastError=true)]
		private static extern IntPtr CreateWindow(
			IntPtr dwExStyle, 
			string lpClassName,
			string lpWindowName,
			IntPtr dwStyle,  
			IntPtr x,
			IntPtr y, 
			IntPtr nWidth,
			IntPtr nHeight, 
			IntPtr hWndParent, 
			IntPtr hMenu, 
			IntPtr hInstance,  
			IntPtr lpParam );

		[DllImport("coredll.dll", SetLastError=true)]
		static extern IntPtr MoveWindow(
			IntPtr hWnd, 
			IntPtr x,
			IntPtr y,
			IntPtr nWidth, 
			IntPtr nHeight );

		[DllImport("coredll.dll", SetLastError=true,EntryPoint="SetFocus")]
		static extern IntPtr SetFocusAPI(IntPtr hWnd );

		/// <summary>
		/// Queues the message and returns without waiting for the control to handle it.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint="PostMessageW", SetLastError=true)]
		static extern IntPtr PostMessage(
			IntPtr hWnd,
			IntPtr wMsg, 
			IntPtr wParam, 
			IntPtr lParam );

		/// <summary>
		/// SendMessage waits for the control, so the marshalled string only has to live for the
		/// call. This overload passes lParam as a string, and SendMessageLong passes it as an
		/// integer.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint="SendMessageW", SetLastError=true)]
		static extern IntPtr SendMessageString(
			IntPtr hWnd,
			IntPtr wMsg, 
			IntPtr wParam, 
			string lParam );
		
		[DllImport("coredll.dll", EntryPoint="SendMessageW", SetLastError=true)]
		static extern IntPtr SendMessageLong(
			IntPtr hWnd,
			IntPtr wMsg, 
			IntPtr wParam, 
			IntPtr lParam );

		[DllImport("coredll.dll", SetLastError=true)]
		static extern IntPtr GetWindow(
			IntPtr hWnd,
			IntPtr wCmd );
		
		[DllImport("coredll.dll", SetLastError=true)]
		static extern IntPtr DestroyWindow(
			IntPtr hWnd );

		[DllImport("coredll.dll", SetLastError=true)]
		static extern IntPtr ShowWindow(
			IntPtr hWnd, 
			IntPtr nCmdShow );

		/// <summary>
		/// A null name gives the handle of the calling process's own module.
		/// </summary>
		[DllImport("coredll.dll")]
		public static extern IntPtr GetModuleHandle(string lpModuleName);

		#endregion

		#region Html control private member varibables

		/// <summary>handle to application instance</summary>
		private IntPtr _hAppInst = GetModuleHandle(null);
		
		/// <summary>handle to html control instance</summary>
		private IntPtr _hwndHtml = new IntPtr();
		
		/// <summary>handle to html control library</summary>
		private IntPtr _hInstHTMLCtrl = LoadLibrary("htmlview.dll");
		
		/// <summary>
		/// Only the Bounds setter writes this. Setting Left, Top, Width or Height leaves it stale.
		/// </summary>
		private Rectangle _bounds;
		
		private Form _parentForm = null;

		private String _htmlString = null;

		/// <summary>
		/// These are kept as IntPtr so they can go straight to CreateWindow and MoveWindow. They
		/// stay zero until set, which gives a window of no size.
		/// </summary>
		private IntPtr _htmlCtrl_Left = IntPtr.Zero;
		private IntPtr _htmlCtrl_Top = IntPtr.Zero;
		private IntPtr _htmlCtrl_Width = IntPtr.Zero;
		private IntPtr _htmlCtrl_Height = IntPtr.Zero;

        #endregion

        #region C Tor Farm
		
		public HtmlViewer() {
		}

		~HtmlViewer() {
			// After DestroyHTMLControl the handle is zero, so this call then addresses no window.
			DestroyWindow(_hwndHtml);
		}

		#endregion

		#region member functions
		
		/// <summary>
		///   Creates new Html control object for provided application setting.
		/// </summary>
		public void CreateHTMLControl() {
			// The parent is found by its title text, so the form's Text must not be shared with
			// another top-level window.
			if (_parentForm == null)
				throw new Exception("Parent form cannot be null" );
			
			// Position and size must be set before this call. Later changes reach the window only
			// through ResizeHTMLControl().
			CreateHTMLControl( FindWindowCE(null, _parentForm.Text ), _htmlCtrl_Left, _htmlCtrl_Top, _htmlCtrl_Width, _htmlCtrl_Height );
		}
		
		/// <summary>
		///   Destroys html control object for provided application setting,
		/// </summary>
		public void DestroyHTMLControl( ) {
			DestroyWindow(_hwndHtml);
			// Zeroing the handle keeps later calls and the finalizer from addressing a destroyed
			// window.
			_hwndHtml = IntPtr.Zero;
		}

		/// <summary>
		///   Displays text in html control.
		/// </summary>
		public void DisplayText() {
			// The non-short-circuit | runs both comparisons. This does no harm because string ==
			// accepts null. A null or empty text throws.
			if (_htmlString == null | _htmlString == "")
				throw new Exception("HTML String not set! Nothing to display!");

			// Text shown this way always asks for ClearType.
			SetText( _htmlString, true );
		}

		/// <summary>
		///   Display HTML text in html control.
		/// </summary>
		/// <param name="htmlText"></param>
		public void DisplayText(string htmlText ) {
			// The text is stored first, so a later DisplayText() shows it again.
			this.HtmlString = htmlText;
			DisplayText();
		}

        /// <summary>
        ///   Resizes the html control... by defining all properties before calling the 
        ///   a new call is required to resize. (Label moves when resized)
        /// </summary>
        /// <param name="left">X-Position</param>
        /// <param name="top">Y-Position</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        public void ResizeHTMLControl(int left, int top, int width, int height)
		{
			Left = left;
			Top = top;
			Width = width;
			Height = height;

			// The setters above only store values; the native window moves here.
			ResizeHTMLControl();
		}
		
		/// <summary>
		///   Resizes the html control... by defining all properties before calling the 
		///   a new call is required to resize. (Label moves when resized)
		/// </summary>
		/// <param name="bounds">X,Y position and width, height</param>
		public void ResizeHTMLControl(Rectangle bounds)
		{
			// Bounds also only stores values; the window moves in the call below.
			Bounds = bounds;

			ResizeHTMLControl();
		}
		/// <summary>
		///   Resizes the html control... by defining all properties before calling the 
		///   a new call is required to resize. (Label moves when resized)
		/// </summary>
		public void ResizeHTMLControl()
		{
			// Uses the stored values as they are. Before CreateHTMLControl the handle is zero, and
			// no window moves.
			MoveWindow(_hwndHtml, _htmlCtrl_Left, _htmlCtrl_Top, _htmlCtrl_Width, _htmlCtrl_Height);
		}
		#endregion member functions


		#region Public member access functions
	
		/// <summary>
		///   Provides Bounds (Left, Top, Width, Height)
		/// </summary>
		public Rectangle Bounds {
			get { return _bounds ; }
			// Sets all four stored values together. The native window is unchanged until
			// ResizeHTMLControl().
			set { 
				_bounds = value;
				_htmlCtrl_Height  = new IntPtr(value.Height);
				_htmlCtrl_Left    = new IntPtr(value.Left);
				_htmlCtrl_Top     = new IntPtr(value.Top);
				_htmlCtrl_Width   = new IntPtr(value.Width);  
			}
		}

        /// <summary>
        ///   Provides application instance handle
        /// </summary>
        public IntPtr ApplicationInstance {
			// Read only when the window is created, so setting it afterwards does not affect an
			// existing window.
			set { _hAppInst = value; }
		}

        /// <summary>
        ///   Provides X-Position of html control
        /// </summary>
        public int Left 
		{
			// Left, Top, Width and Height hide Control's members of the same name. Code holding a
			// Control reference reaches the base ones instead.
			get 
			{ 
				return (int)_htmlCtrl_Left; 
			}
			set 
			{ 
				_htmlCtrl_Left = (IntPtr)value; 
			}
		}
		
		/// <summary>
		///   Provides Y-Position of html control
		/// </summary>
		public int Top
		{
			get 
			{ 
				return (int)_htmlCtrl_Top; 
			}
			set 
			{ 
				_htmlCtrl_Top = (IntPtr)value; 
			}
		}
	
		/// <summary>
		///   Provides Width o Html Control
		/// </summary>
		public int Width
		{
			get 
			{ 
				return (int)_htmlCtrl_Width; 
			}
			set 
			{ 
				_htmlCtrl_Width = (IntPtr)value; 
			}
		}
		
		/// <summary>
		///   Provides Height of Html Control
		/// </summary>
		public int Height 
		{
			get 
			{ 
				return (int)_htmlCtrl_Height; 
			}
			set 
			{ 
				_htmlCtrl_Height = (IntPtr)value; 
			}
		}
		/// <summary>
		///   Provides Parent form
		/// </summary>
		public Form ParentForm
		{
			get 
			{ 
				return _parentForm; 
			}
			set 
			{ 
				_parentForm = value; 
			}
		}
		/// <summary>
		///   Provides Html String (Actual string to be displayed)
		/// </summary>
		public string HtmlString
		{
			get 
			{ 
				return _htmlString; 
			}
			set 
			{ 
				_htmlString = value; 
			}
		}

		#endregion


		#region internal member functions

		/// <summary>
		///   Creates new Html control object for provided application setting
		/// </summary>
		private void CreateHTMLControl( 
			IntPtr hWndParent,
			IntPtr iLeft, 
			IntPtr iTop, 
			IntPtr iWidth, 
			IntPtr iHeight ) {
			
			// A visible, bordered child of the parent, clipped against its siblings. No scroll bar
			// style is set.
			var dwStyle = new IntPtr(WS_CHILD | WS_VISIBLE | WS_BORDER | WS_CLIPSIBLINGS );
      
			InitHTMLControl(_hAppInst);  
			// On failure the handle is IntPtr.Zero, and the messages that follow reach no window.
			_hwndHtml = CreateWindow(IntPtr.Zero, "DISPLAYCLASS", "HTMLV",  dwStyle, iLeft, iTop, iWidth, iHeight, hWndParent, IntPtr.Zero, _hAppInst, IntPtr.Zero);
			SetFocusAPI(_hwndHtml);
			// These are posted, not sent, so shrinking and scripting take effect when the control
			// works through its queue after this method returns.
			PostMessage( _hwndHtml, new IntPtr(DTM_ENABLESHRINK), IntPtr.Zero, (IntPtr)1 );
			PostMessage( _hwndHtml, new IntPtr(DTM_ENABLESCRIPTING), IntPtr.Zero, (IntPtr)1 );
		}
		
		/// <summary>
		///   Sets the html text for Html Control
		/// </summary>
		/// <param name="sData">html control string</param>
		private void SetText( string sData, bool bClearType) {
			// DTM_ADDTEXTW adds to what is already shown, so the old document is cleared first;
			// each call then replaces the text instead of appending.
			SendMessageString(_hwndHtml, new IntPtr( WM_SETTEXT), IntPtr.Zero, "" );
 
			if (bClearType)
			{
				SendMessageLong( _hwndHtml, new IntPtr( DTM_ENABLECLEARTYPE), IntPtr.Zero, (IntPtr) 1 ); 
			}
			// Scripting is set again for every text, not only at creation.
			SendMessageLong( _hwndHtml, new IntPtr( DTM_ENABLESCRIPTING), IntPtr.Zero, (IntPtr) 1 );
			SendMessageString( _hwndHtml, new IntPtr( DTM_ADDTEXTW), (IntPtr) 0, sData );
			// Tells the control that no more text follows for this document.
			SendMessageLong( _hwndHtml, new IntPtr( DTM_ENDOFSOURCE), IntPtr.Zero, IntPtr.Zero );
		}
		
		/// <summary>
		///   Provides file path for sample application
		/// </summary>
		private string GetFilePath() {
			return Assembly.GetExecutingAssembly().GetName().CodeBase;
		}

		#endregion
	}
}
