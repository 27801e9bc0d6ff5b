/*
 * Declares native DevIL entry points. ImageLoader calls them to initialise the library, create and
 * bind an image, load bytes, read integer properties, copy pixels and free the image.
 */
using System;
using System.Runtime.InteropServices;

public class DevILLoader
{
	[DllImport("DevIL")] public static extern void ilInit();

	[DllImport("DevIL")] public static extern bool ilEnable(UInt32 mode);

	[DllImport("DevIL")] public static extern void ilGenImages(UInt32 num, UInt32[] images);

	[DllImport("DevIL")] public static extern void ilBindImage(UInt32 image);

	[DllImport("DevIL")] public static extern bool ilLoadImage(string fileName);

	[DllImport("DevIL")] public static extern bool ilLoadL(UInt32 type, Byte[] lump, UInt32 size);

	[DllImport("DevIL")]
    public static extern int ilGetInteger(UInt32 mode);

	/// <summary>
	/// The caller allocates data large enough for the requested region in the given format.
	/// </summary>
	[DllImport("DevIL")] public static extern uint ilCopyPixels(uint xoff, uint yoff, uint zoff, uint width, uint height, uint depth, uint format, uint type, byte[] data);

	[DllImport("DevIL")] public static extern void ilDeleteImages(UInt32 num, UInt32[] images);

	[DllImport("DevIL")] public static extern bool ilActiveMipmap(UInt32 number);
}
