/*
 * COM interop declarations: a sink that forwards font-change events to a managed delegate, and
 * direct imports of picture load and save functions from oleaut32.dll.
 */
namespace Interop.stdole
{
	using System.Runtime.InteropServices;

	[System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
	internal class FontEvents_SinkHelper : FontEvents
	{
		public event FontEvents_FontChangedEventHandler FontChangedDelegate;

		public int Cookie = 0;

		/// <summary>
		/// Assigns rather than combines, so a second call replaces the first handler;
		/// Clear_FontChangedDelegate drops it.
		/// </summary>
		public void Set_FontChangedDelegate (FontEvents_FontChangedEventHandler deleg)
		{
			FontChangedDelegate = deleg;
		}
		
		public void Clear_FontChangedDelegate ()
		{
			FontChangedDelegate = null;
		}

		void FontEvents.FontChanged (string PropertyName)
		{
			if (FontChangedDelegate != null) FontChangedDelegate (PropertyName);
		}
	}

	[Guid("91209AC0-60F6-11CF-9C5D-00AA00C1489E")]
	public sealed class StdFunctions
	{
		/// <summary>
		/// With PreserveSig false, a failing HRESULT is thrown as an exception and the native out
		/// parameter becomes the returned Picture.
		/// </summary>
		[DllImport("oleaut32.dll", EntryPoint="OleLoadPictureFileEx", ExactSpelling=true, PreserveSig=false, SetLastError=true)]
		public static extern Picture LoadPicture(object filename, int widthDesired, int heightDesired, LoadPictureConstants flags);
		[DllImport("oleaut32.dll", EntryPoint="OleSavePictureFile", ExactSpelling=true, PreserveSig=false, SetLastError=true)]
		public static extern void SavePicture(Picture Picture, [MarshalAs(UnmanagedType.BStr)] string filename);
	}
}
