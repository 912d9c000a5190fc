// Stand-in for the native image-share plugin, which opens the device's share sheet: it prints what
// would be shared.
public static class ImageShare
{
	public static void Share(string imagePath, string message, string subject)
	{
		System.Console.WriteLine("Share \"" + subject + "\": " + message + " [" + imagePath + "]");
	}
}
