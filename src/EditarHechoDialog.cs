/*
 * A GTK dialog edits one drawn fact: its name and its list of measures, where each measure is a
 * name paired with an additivity kind. The constructor builds the widgets, wires the buttons, and
 * fills the name entry and the measure table from the presenter, using the drawing's Id. Edits to
 * the table stay local in a two-column list store until OK is pressed. OK clears the stored
 * measures through the presenter and on the drawing, adds every row back to both, then redraws.
 * The view interface methods act on that same list store, so their rows are also saved on OK.
 */
using System;
using System.Collections.Generic;
using Gtk;
using Pango;
using Presentador;
using InterfazEscritorio.Dibujo;

namespace InterfazEscritorio
{
	public class EditarHechoDialog : Gtk.Dialog, IVistaHechoEditor, IVistaEditor
	{
		/// <summary>
		/// Presenter created with this dialog as its view; it reads and writes the fact's name and
		/// measures by the drawing's Id.
		/// </summary>
		protected IPresentadorEditor _editorPresentador;
		/// <summary>
		/// Combo model: column 0 is the displayed label and column 1 the additivity key; only the
		/// label is read back, through ActiveText.
		/// </summary>
		protected ListStore _opciones;
		/// <summary>
		/// Pending measures: column 0 holds the measure name and column 1 the additivity key, such
		/// as "SemiAditivo"; the tree view shows it and OK saves it.
		/// </summary>
		protected ListStore _medidas;
		/// <summary>
		/// Must be a HechoDibujo: the as-cast gives null otherwise, and Inicializar reads its Id
		/// right away.
		/// </summary>
		protected HechoDibujo _dibujo;

		private Gtk.Frame frame2;
		private Gtk.Alignment GtkAlignment2;
		private Gtk.VPaned vpaned1;
		private Gtk.HBox hbox1;
		private Gtk.Label label4;
		private Gtk.Entry entNombre;
		private Gtk.VPaned vpaned2;
		private Gtk.HBox hbox2;
		private Gtk.Label label5;
		private Gtk.Entry entMedida;
		private Gtk.ComboBox cboxTipoMedida;
		private Gtk.Button btnAgregarMedida;
		private Gtk.HPaned hpaned1;
		private Gtk.ScrolledWindow GtkScrolledWindow1;
		private Gtk.TreeView treeMedidas;
		private Gtk.Alignment alignment1;
		private Gtk.Fixed fixed1;
		private Gtk.Button btnEliminarMedida;
		private Gtk.Label GtkLabel1;
		private Gtk.Button buttonCancel;
		private Gtk.Button buttonOk;

		#region Constructors
		/// <summary>
		/// Order matters: the presenter and measure store exist before Build creates the widgets,
		/// and Inicializar needs the widgets, the presenter and _dibujo.
		/// </summary>
		public EditarHechoDialog(ConstructoDibujo hecho)
		{
			this._editorPresentador = new EditorPresentador(this);
			this._dibujo = hecho as HechoDibujo;
			this._medidas = new Gtk.ListStore (typeof(string), typeof(string));
			Build ();
			Inicializar();
		}
		#endregion
		#region Eventos de los componentes
		protected void Inicializar()
		{
			// Handlers are attached here and nowhere else; Build only creates widgets.
			this.btnAgregarMedida.Clicked+= new EventHandler(btnAgregarMedida_Clicked);
			this.btnEliminarMedida.Clicked+= new EventHandler(btnEliminarMedida_Clicked);
			this.buttonCancel.Clicked += new EventHandler(buttonCancel_Clicked);
			this.buttonOk.Clicked += new EventHandler(buttonOk_Clicked);
			this._opciones = new ListStore (typeof (string), typeof (string));
			this._opciones.AppendValues ("Aditivo","Aditivo");
			this._opciones.AppendValues ("Semi aditivo","SemiAditivo");
			this._opciones.AppendValues ("No aditivo","NoAditivo");
			this.cboxTipoMedida.Model = this._opciones;
			TreeIter curIter;
			// A list store reads only the first index of a path, so "0:1" gives the first row,
			// "Aditivo", and the combo starts on it.
			this.cboxTipoMedida.Model.GetIterFromString(out curIter,"0:1");
			this.cboxTipoMedida.SetActiveIter (curIter);
			this.treeMedidas.AppendColumn ("Medida", new CellRendererText (), "text", 0);
			this.treeMedidas.AppendColumn ("Tipo", new CellRendererText (), "text", 1);
			// The two presenter lists are paired by position: row i takes name i and kind i, so
			// the kinds list must be at least as long as the names list.
			List <string> nombres = _editorPresentador.OnObtenerMedidasHecho (this._dibujo.Id);
			List <string> aditividades = this._editorPresentador.OnObtenerTipoMedidasHecho (this._dibujo.Id);
			for(int i = 0; i< nombres.Count;i++)
			{
				this._medidas.AppendValues(nombres[i],aditividades[i]);
			}
			this.entNombre.Text = this._editorPresentador.OnObtenerNombrePorId (this._dibujo.Id);
			this.treeMedidas.Model = this._medidas;
		}

		/// <summary>
		/// Saving replaces rather than merges: stored and drawn measures are cleared first, then
		/// each table row is added back in order to both, so rows deleted in the dialog are gone
		/// and duplicate rows are passed on twice.
		/// </summary>
		protected void buttonOk_Clicked (object sender, EventArgs e)
		{
			this._editorPresentador.OnLimpiarMedidasHecho (this._dibujo.Id);
			this._dibujo.LimpiarMedidas ();
			// An empty name entry keeps the current name instead of clearing it.
			if(entNombre.Text != "")
			{
				this._dibujo.SetNombre(this.entNombre.Text);
				this._editorPresentador.OnAplicarNombreAHecho(this._dibujo.Id,this.entNombre.Text);
			}
			foreach (var item in this._medidas)
			{
				// Enumerating the ListStore yields each row as an object array of its column
				// values; column 1 holds the key text that MapearStringAAditividad turns into an
				// Aditividad.
				string nombre = ((object[])item) [0].ToString ();
				string tipo = ((object[])item) [1].ToString ();
				this._editorPresentador.OnAgregarMedidaAHecho(this._dibujo.Id,nombre, this._editorPresentador.MapearStringAAditividad(tipo));
				this._dibujo.AgregarMedida(nombre,this._editorPresentador.MapearStringAAditividad (tipo));
			}
			// Redraw only after all measures are added, so the drawing shows the final list.
			this._dibujo.ActualizarDibujo ();
			this.Destroy ();
		}

		/// <summary>
		/// Discards all table edits: nothing reaches the presenter or the drawing before OK.
		/// </summary>
		protected void buttonCancel_Clicked (object sender, EventArgs e)
		{
			this.Destroy ();
		}

		protected void btnEliminarMedida_Clicked (object sender, EventArgs e)
		{
			TreeIter iterador;
			// With no selected row, nothing is removed.
			if (treeMedidas.Selection.GetSelected(out iterador))
				this._medidas.Remove (ref iterador);
		}

		/// <summary>
		/// Maps the visible combo label to the key stored in column 1; for example, "Semi aditivo"
		/// becomes "SemiAditivo". With no active item, the switch falls to default and nothing is
		/// added. The measure name is taken as typed, empty text included.
		/// </summary>
		protected void btnAgregarMedida_Clicked (object sender, EventArgs e)
		{
			string tipo_escogido = "";
			switch (this.cboxTipoMedida.ActiveText) {
			case "Aditivo":
				tipo_escogido = "Aditivo";
				break;
			case "Semi aditivo":
				tipo_escogido ="SemiAditivo";
				break;
			case "No aditivo":
				tipo_escogido = "NoAditivo";
				break;
			default:
				return;
			}
			this._medidas.AppendValues (this.entMedida.Text, tipo_escogido);
		}

		#endregion
		#region IVistaHechoEditor Members

		/// <summary>
		/// The row stores the enum member name as its key, the same text OK later passes to
		/// MapearStringAAditividad.
		/// </summary>
		public void AgregarMedida (string nombre_medida, Aditividad tipo)
		{
			this._medidas.AppendValues (nombre_medida, tipo.ToString());
		}

		/// <summary>
		/// The index becomes a list path; for example, 2 gives path "2", the third row.
		/// </summary>
		public void EliminarMedida (int indice)
		{
			TreeIter iter;
			this._medidas.GetIterFromString (out iter, indice.ToString ());
			this._medidas.Remove (ref iter);
		}

		/// <summary>
		/// Clears only the dialog's table; stored measures change on OK.
		/// </summary>
		public void LimpiarMedidas ()
		{
			this._medidas.Clear ();
		}

		/// <summary>
		/// Sets the entry only; the name is saved on OK when it is not empty.
		/// </summary>
		public void SetNombre (string texto)
		{
			this.entNombre.Text = texto;
		}

		#endregion

		/// <summary>
		/// Builds the widget tree: the name row sits in the top pane of vpaned1, the new-measure
		/// row in the top pane of vpaned2, and the measure table with the delete button lies below,
		/// in hpaned1. Fixed divider positions and Resize set to false keep the rows at their set
		/// heights.
		/// </summary>
		protected virtual void Build ()
		{
			Stetic.Gui.Initialize (this);
			this.Name = "InterfazEscritorio.EditarHechoDialog";
			this.Title = Mono.Unix.Catalog.GetString ("Edición");
			this.WindowPosition = Gtk.WindowPosition.CenterOnParent;
			this.Resizable = false;
			Gtk.VBox cajaDialogo = this.VBox;
			cajaDialogo.Name = "dialog1_VBox";
			cajaDialogo.BorderWidth = 2;
			this.frame2 = new Gtk.Frame ();
			this.frame2.Name = "frame2";
			this.frame2.ShadowType = Gtk.ShadowType.None;
			this.GtkAlignment2 = new Gtk.Alignment (0F, 0F, 1F, 1F);
			this.GtkAlignment2.Name = "GtkAlignment2";
			this.GtkAlignment2.LeftPadding = 12;
			this.vpaned1 = new Gtk.VPaned ();
			this.vpaned1.CanFocus = true;
			this.vpaned1.Name = "vpaned1";
			// Divider position in pixels, sized to the name row below, whose label and entry
			// request 30 and 28 pixels.
			this.vpaned1.Position = 30;
			this.hbox1 = new Gtk.HBox ();
			this.hbox1.Name = "hbox1";
			this.hbox1.Spacing = 6;
			this.label4 = new Gtk.Label ();
			this.label4.HeightRequest = 30;
			this.label4.Name = "label4";
			this.label4.LabelProp = Mono.Unix.Catalog.GetString ("Nombre");
			this.hbox1.Add (this.label4);
			// Box packing properties are set through the child wrapper that the container indexer
			// returns.
			Gtk.Box.BoxChild hijoLabel4 = ((Gtk.Box.BoxChild)(this.hbox1 [this.label4]));
			hijoLabel4.Position = 0;
			hijoLabel4.Expand = false;
			hijoLabel4.Fill = false;
			this.entNombre = new Gtk.Entry ();
			this.entNombre.HeightRequest = 28;
			this.entNombre.CanFocus = true;
			this.entNombre.Name = "entNombre";
			this.entNombre.IsEditable = true;
			this.hbox1.Add (this.entNombre);
			Gtk.Box.BoxChild hijoEntNombre = ((Gtk.Box.BoxChild)(this.hbox1 [this.entNombre]));
			hijoEntNombre.Position = 1;
			this.vpaned1.Add (this.hbox1);
			Gtk.Paned.PanedChild hijoHbox1 = ((Gtk.Paned.PanedChild)(this.vpaned1 [this.hbox1]));
			hijoHbox1.Resize = false;
			this.vpaned2 = new Gtk.VPaned ();
			this.vpaned2.CanFocus = true;
			this.vpaned2.Name = "vpaned2";
			this.vpaned2.Position = 26;
			this.hbox2 = new Gtk.HBox ();
			this.hbox2.Name = "hbox2";
			this.hbox2.Spacing = 6;
			this.label5 = new Gtk.Label ();
			this.label5.Name = "label5";
			this.label5.LabelProp = Mono.Unix.Catalog.GetString ("Nueva Medida");
			this.hbox2.Add (this.label5);
			Gtk.Box.BoxChild hijoLabel5 = ((Gtk.Box.BoxChild)(this.hbox2 [this.label5]));
			hijoLabel5.Position = 0;
			hijoLabel5.Expand = false;
			hijoLabel5.Fill = false;
			this.entMedida = new Gtk.Entry ();
			this.entMedida.CanFocus = true;
			this.entMedida.Name = "entMedida";
			this.entMedida.IsEditable = true;
			this.hbox2.Add (this.entMedida);
			Gtk.Box.BoxChild hijoEntMedida = ((Gtk.Box.BoxChild)(this.hbox2 [this.entMedida]));
			hijoEntMedida.Position = 1;
			// A text combo; Inicializar later replaces its model with _opciones.
			this.cboxTipoMedida = Gtk.ComboBox.NewText ();
			this.cboxTipoMedida.WidthRequest = 150;
			this.cboxTipoMedida.HeightRequest = 28;
			this.cboxTipoMedida.Name = "cboxTipoMedida";
			this.hbox2.Add (this.cboxTipoMedida);
			Gtk.Box.BoxChild hijoCboxTipoMedida = ((Gtk.Box.BoxChild)(this.hbox2 [this.cboxTipoMedida]));
			hijoCboxTipoMedida.Position = 2;
			hijoCboxTipoMedida.Expand = false;
			hijoCboxTipoMedida.Fill = false;
			this.btnAgregarMedida = new Gtk.Button ();
			this.btnAgregarMedida.CanFocus = true;
			this.btnAgregarMedida.Name = "btnAgregarMedida";
			this.btnAgregarMedida.UseUnderline = true;
			this.btnAgregarMedida.Label = Mono.Unix.Catalog.GetString ("Agregar");
			this.hbox2.Add (this.btnAgregarMedida);
			Gtk.Box.BoxChild hijoBtnAgregarMedida = ((Gtk.Box.BoxChild)(this.hbox2 [this.btnAgregarMedida]));
			hijoBtnAgregarMedida.Position = 3;
			hijoBtnAgregarMedida.Expand = false;
			hijoBtnAgregarMedida.Fill = false;
			this.vpaned2.Add (this.hbox2);
			Gtk.Paned.PanedChild hijoHbox2 = ((Gtk.Paned.PanedChild)(this.vpaned2 [this.hbox2]));
			hijoHbox2.Resize = false;
			this.hpaned1 = new Gtk.HPaned ();
			this.hpaned1.CanFocus = true;
			this.hpaned1.Name = "hpaned1";
			// Divider position in pixels: the table gets the first 484 of the 589-pixel default
			// width, and the delete button gets the rest.
			this.hpaned1.Position = 484;
			this.GtkScrolledWindow1 = new Gtk.ScrolledWindow ();
			this.GtkScrolledWindow1.Name = "GtkScrolledWindow1";
			this.GtkScrolledWindow1.ShadowType = Gtk.ShadowType.In;
			this.treeMedidas = new Gtk.TreeView ();
			this.treeMedidas.CanFocus = true;
			this.treeMedidas.Name = "treeMedidas";
			this.GtkScrolledWindow1.Add (this.treeMedidas);
			this.hpaned1.Add (this.GtkScrolledWindow1);
			Gtk.Paned.PanedChild hijoScrolled = ((Gtk.Paned.PanedChild)(this.hpaned1 [this.GtkScrolledWindow1]));
			hijoScrolled.Resize = false;
			this.alignment1 = new Gtk.Alignment (0.5F, 0.5F, 1F, 1F);
			this.alignment1.Name = "alignment1";
			this.fixed1 = new Gtk.Fixed ();
			this.fixed1.Name = "fixed1";
			// Without its own window, the fixed container draws on its parent.
			this.fixed1.HasWindow = false;
			this.btnEliminarMedida = new Gtk.Button ();
			this.btnEliminarMedida.CanFocus = true;
			this.btnEliminarMedida.Name = "btnEliminarMedida";
			this.btnEliminarMedida.UseUnderline = true;
			this.btnEliminarMedida.Label = Mono.Unix.Catalog.GetString ("Eliminar");
			this.fixed1.Add (this.btnEliminarMedida);
			Gtk.Fixed.FixedChild hijoBtnEliminarMedida = ((Gtk.Fixed.FixedChild)(this.fixed1 [this.btnEliminarMedida]));
			hijoBtnEliminarMedida.Y = 1;
			this.alignment1.Add (this.fixed1);
			this.hpaned1.Add (this.alignment1);
			this.vpaned2.Add (this.hpaned1);
			Gtk.Paned.PanedChild hijoHpaned1 = ((Gtk.Paned.PanedChild)(this.vpaned2 [this.hpaned1]));
			hijoHpaned1.Resize = false;
			this.vpaned1.Add (this.vpaned2);
			this.GtkAlignment2.Add (this.vpaned1);
			this.frame2.Add (this.GtkAlignment2);
			this.GtkLabel1 = new Gtk.Label ();
			this.GtkLabel1.Name = "GtkLabel1";
			this.GtkLabel1.LabelProp = Mono.Unix.Catalog.GetString ("<b>Hecho</b>");
			this.GtkLabel1.UseMarkup = true;
			this.frame2.LabelWidget = this.GtkLabel1;
			cajaDialogo.Add (this.frame2);
			Gtk.Box.BoxChild hijoFrame2 = ((Gtk.Box.BoxChild)(cajaDialogo [this.frame2]));
			hijoFrame2.Position = 0;
			Gtk.HButtonBox areaAcciones = this.ActionArea;
			areaAcciones.Name = "dialog1_ActionArea";
			areaAcciones.Spacing = 10;
			areaAcciones.BorderWidth = 5;
			areaAcciones.LayoutStyle = Gtk.ButtonBoxStyle.End;
			this.buttonCancel = new Gtk.Button ();
			this.buttonCancel.CanDefault = true;
			this.buttonCancel.CanFocus = true;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseStock = true;
			this.buttonCancel.UseUnderline = true;
			this.buttonCancel.Label = "gtk-cancel";
			// AddActionWidget places the button in ActionArea, which the indexer below then reads
			// to set packing.
			this.AddActionWidget (this.buttonCancel, Gtk.ResponseType.Cancel);
			Gtk.ButtonBox.ButtonBoxChild hijoButtonCancel = ((Gtk.ButtonBox.ButtonBoxChild)(areaAcciones [this.buttonCancel]));
			hijoButtonCancel.Expand = false;
			hijoButtonCancel.Fill = false;
			this.buttonOk = new Gtk.Button ();
			this.buttonOk.CanDefault = true;
			this.buttonOk.CanFocus = true;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseStock = true;
			this.buttonOk.UseUnderline = true;
			this.buttonOk.Label = "gtk-ok";
			this.AddActionWidget (this.buttonOk, Gtk.ResponseType.Ok);
			Gtk.ButtonBox.ButtonBoxChild hijoButtonOk = ((Gtk.ButtonBox.ButtonBoxChild)(areaAcciones [this.buttonOk]));
			hijoButtonOk.Position = 1;
			hijoButtonOk.Expand = false;
			hijoButtonOk.Fill = false;
			// Shows the child widgets before the dialog itself is shown.
			if ((this.Child != null)) {
				this.Child.ShowAll ();
			}
			this.DefaultWidth = 589;
			this.DefaultHeight = 362;
			// Show runs inside the constructor, so the dialog appears before Inicializar fills it.
			this.Show ();
		}
	}
}
