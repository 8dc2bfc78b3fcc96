using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Gtk;
using Presentador;

namespace InterfazEscritorio.Tests
{
	/// <summary>
	/// Starts GTK once, as MainClass does, runs each test from the program's folder (where
	/// recursos/ lies) and gives each test a new empty model.
	/// </summary>
	public abstract class Gui
	{
		static Gui ()
		{
			Gtk.Application.Init ();
			Directory.SetCurrentDirectory (AppDomain.CurrentDomain.BaseDirectory);
			// An exception in a handler fails the test that sent the event, and not the whole run.
			GLib.ExceptionManager.UnhandledException += a => {
				a.ExitApplication = false;
				fallo = (Exception)a.ExceptionObject;
			};
		}

		static Exception fallo;

		protected LienzoWidget lienzo;

		protected Gui ()
		{
			Modelo.Actual = new Modelo ();
		}

		/// <summary>
		/// A palette button and then a click on the canvas, as MainWindow handles them.
		/// </summary>
		protected Guid Poner (ConstructoGrafico tipo, int x, int y)
		{
			AgregarConstructoEventArgs args = new AgregarConstructoEventArgs (x, y);
			args.Id = Guid.NewGuid ();
			lienzo.AgregarConstructo (tipo, args);
			return args.Id;
		}

		[DllImport ("libgdk-x11-2.0.so.0")]
		static extern bool gdk_test_simulate_button (IntPtr ventana, int x, int y, uint boton, Gdk.ModifierType modificadores, Gdk.EventType tipo);

		[DllImport ("libgdk-x11-2.0.so.0")]
		static extern bool gdk_test_simulate_key (IntPtr ventana, int x, int y, uint tecla, Gdk.ModifierType modificadores, Gdk.EventType tipo);

		[DllImport ("libgdk-x11-2.0.so.0")]
		static extern IntPtr gdk_x11_get_default_xdisplay ();

		[DllImport ("libXtst.so.6")]
		static extern int XTestFakeMotionEvent (IntPtr pantalla, int numero, int x, int y, UIntPtr espera);

		[DllImport ("libXtst.so.6")]
		static extern int XTestFakeButtonEvent (IntPtr pantalla, uint boton, bool pulsado, UIntPtr espera);

		Gdk.Window Area ()
		{
			return Descendientes (lienzo).OfType<DrawingArea> ().Single ().GdkWindow;
		}

		/// <summary>
		/// Runs what the X server and GTK have pending, and fails on an exception that a handler
		/// threw meanwhile.
		/// </summary>
		static void Procesar ()
		{
			Gdk.Display.Default.Sync ();
			while (Gtk.Application.EventsPending ())
				Gtk.Application.RunIteration ();
			Exception e = fallo;
			fallo = null;
			if (e != null)
				throw new InvalidOperationException ("a handler failed", e);
		}

		/// <summary>
		/// A click on the canvas of a shown MainWindow, sent through the X server to the canvas, so
		/// that MainWindow's own handlers take it as a user's; button 3 is the right one.
		/// </summary>
		protected void Clic (int x, int y, uint boton = 1)
		{
			Procesar ();
			if (!gdk_test_simulate_button (Area ().Handle, x, y, boton, 0, Gdk.EventType.ButtonPress)
				|| !gdk_test_simulate_button (Area ().Handle, x, y, boton, 0, Gdk.EventType.ButtonRelease))
				throw new InvalidOperationException ("the canvas is not shown");
			Procesar ();
		}

		/// <summary>
		/// A left click on the canvas and then the key, both as a user's.
		/// </summary>
		protected void ClicYTecla (int x, int y, Gdk.Key tecla)
		{
			Clic (x, y);
			if (!gdk_test_simulate_key (Area ().Handle, x, y, (uint)tecla, 0, Gdk.EventType.KeyPress)
				|| !gdk_test_simulate_key (Area ().Handle, x, y, (uint)tecla, 0, Gdk.EventType.KeyRelease))
				throw new InvalidOperationException ("the canvas is not shown");
			Procesar ();
		}

		/// <summary>
		/// A drag on the canvas with the left button, made by the X server's own pointer, as the
		/// canvas reads the pointer while it moves.
		/// </summary>
		protected void Arrastrar (int x, int y, int hasta_x, int hasta_y)
		{
			Gdk.Window area = Area ();
			area.Toplevel.Raise ();
			int origen_x, origen_y;
			area.GetOrigin (out origen_x, out origen_y);
			IntPtr pantalla = gdk_x11_get_default_xdisplay ();
			XTestFakeMotionEvent (pantalla, -1, origen_x + x, origen_y + y, UIntPtr.Zero);
			XTestFakeButtonEvent (pantalla, 1, true, UIntPtr.Zero);
			Procesar ();
			// The canvas takes the grab point on the first move and moves the drawing from the
			// second on.
			XTestFakeMotionEvent (pantalla, -1, origen_x + x + 1, origen_y + y + 1, UIntPtr.Zero);
			Procesar ();
			XTestFakeMotionEvent (pantalla, -1, origen_x + hasta_x, origen_y + hasta_y, UIntPtr.Zero);
			Procesar ();
			XTestFakeButtonEvent (pantalla, 1, false, UIntPtr.Zero);
			Procesar ();
		}

		/// <summary>
		/// A click on the palette button with this tooltip.
		/// </summary>
		protected void Paleta (string consejo)
		{
			Descendientes (lienzo.Toplevel).OfType<Button> ().Single (b => b.TooltipText == consejo).Click ();
		}

		public static IEnumerable<Widget> Descendientes (Widget raiz)
		{
			yield return raiz;
			Container contenedor = raiz as Container;
			if (contenedor == null)
				yield break;
			foreach (Widget hijo in contenedor.AllChildren)
				foreach (Widget w in Descendientes (hijo))
					yield return w;
		}

		public static T Buscar<T> (Widget raiz, string nombre) where T : Widget
		{
			foreach (Widget w in Descendientes (raiz))
				if (w.Name == nombre)
					return (T)w;
			return null;
		}
	}
}
