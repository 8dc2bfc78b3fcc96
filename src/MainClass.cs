/*
 * Initialises GTK, shows a MainWindow exposed through Window, and runs the event loop.
 */
using Gtk;

namespace InterfazEscritorio
{
	class MainClass
	{
		private static MainWindow win;

		public static void Main (string[] args)
		{
			Gtk.Application.Init ();

			win = new MainWindow ();
			win.Show ();

			Gtk.Application.Run ();
		}

		public static MainWindow Window
		{
			get
			{
				return win;
			}
		}
	}
}
