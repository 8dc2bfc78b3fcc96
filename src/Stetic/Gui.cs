namespace Stetic
{
	/// <summary>
	/// Inicialización común a las vistas: cada Build la llama antes de crear sus controles.
	/// </summary>
	internal class Gui
	{
		private static bool inicializado;

		/// <summary>
		/// La primera llamada enlaza el catálogo de traducciones que usan los Catalog.GetString
		/// de las vistas; las siguientes no hacen nada.
		/// </summary>
		internal static void Initialize (Gtk.Widget iconRenderer)
		{
			if (!inicializado) {
				inicializado = true;
				Mono.Unix.Catalog.Init ("InterfazEscritorio", "locale");
			}
		}
	}
}
