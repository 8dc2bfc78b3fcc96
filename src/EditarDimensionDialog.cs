/*
 * Edits one dimension through a GTK dialog that is also the IVistaEditor of its own
 * EditorPresentador. The constructor builds the widgets, then Inicializar reads the current name
 * and attributes from the model by the drawing's Id and fills the entry and the list store.
 * Agregar and Eliminar change only the list store. Cancel destroys the dialog without touching the
 * model or the drawing. OK walks the store in row order, so the order shown in the list becomes
 * the stored attribute order.
 */
using System;
using System.Collections.Generic;
using Gtk;
using Presentador;
using InterfazEscritorio.Dibujo;

namespace InterfazEscritorio
{
	/// <summary>
	/// Dialog that edits one dimension: its name and its list of attributes. Edits stay in the
	/// local list store until OK, when they are written to both the presenter and the drawing.
	/// </summary>
	public class EditarDimensionDialog : Gtk.Dialog, IVistaEditor
	{
		/// <summary>
		/// Created in the constructor with this dialog as its view; all model reads and writes go
		/// through it using the drawing's Id.
		/// </summary>
		protected IPresentadorEditor _editorPresentador;
		/// <summary>
		/// One string column: the attribute name.
		/// </summary>
		protected ListStore _atributos;
		/// <summary>
		/// Filled with an `as` cast in the constructor, so it is null when the drawing passed in is
		/// not a DimensionDibujo.
		/// </summary>
		protected DimensionDibujo _dibujo;

		private Gtk.Frame frame2;
		private Gtk.Alignment GtkAlignment2;
		private Gtk.VBox vbox1;
		private Gtk.HBox hbox1;
		private Gtk.Label label4;
		private Gtk.Entry entNombre;
		private Gtk.HBox hbox2;
		private Gtk.Label label5;
		private Gtk.Entry entAtributo;
		private Gtk.Button btnAgregarAtributo;
		private Gtk.HBox hbox3;
		private Gtk.ScrolledWindow GtkScrolledWindow1;
		private Gtk.TreeView treeAtributos;
		private Gtk.VBox vbox2;
		private Gtk.Button btnEliminarAtributo;
		private Gtk.Label GtkLabel1;
		private Gtk.Button buttonCancel;
		private Gtk.Button buttonOk;

		#region Constructors
		/// <summary>
		/// The order matters: the presenter and the list store must exist before Inicializar, and
		/// Inicializar needs the widgets that Build creates. Build ends with Show, so the dialog
		/// appears before it is filled.
		/// </summary>
		public EditarDimensionDialog(ConstructoDibujo dimension)
		{
			this._editorPresentador = new EditorPresentador(this);
			this._dibujo = dimension as DimensionDibujo;
			this._atributos = new Gtk.ListStore (typeof(string));
			Build ();
			Inicializar();
		}
		#endregion
		#region Eventos de los componentes
		/// <summary>
		/// Handlers are wired here rather than in Build. The name and attributes come from the
		/// model through the presenter, not from the drawing. The store is attached to the tree
		/// view only after it is filled.
		/// </summary>
		protected void Inicializar()
		{
			this.btnAgregarAtributo.Clicked += new EventHandler(btnAgregarAtributo_Clicked);
			this.btnEliminarAtributo.Clicked += new EventHandler(btnEliminarAtributo_Clicked);
			this.buttonCancel.Clicked += new EventHandler(buttonCancel_Clicked);
			this.buttonOk.Clicked += new EventHandler(buttonOk_Clicked);
			this.treeAtributos.AppendColumn ("Atributo", new CellRendererText (), "text", 0);
			foreach (string atributo in _editorPresentador.OnObtenerAtributosDimension (this._dibujo.Id))
			{
				this._atributos.AppendValues(atributo);
			}
			this.entNombre.Text = this._editorPresentador.OnObtenerNombrePorId (this._dibujo.Id);
			this.treeAtributos.Model = this._atributos;
		}

		/// <summary>
		/// Clearing both copies first and then re-adding every row leaves the model and the drawing
		/// with exactly the dialog's rows. For example, rows "a", "c" over stored "a", "b", "c"
		/// give "a", "c" in both.
		/// </summary>
		protected void buttonOk_Clicked (object sender, EventArgs e)
		{
			// The list replaces the stored attributes, so one removed in the dialog is gone after OK.
			this._editorPresentador.OnLimpiarAtributosDimension (this._dibujo.Id);
			this._dibujo.LimpiarAtributos ();
			// With an empty entry, neither the drawing's name nor the model's name changes.
			if(entNombre.Text != "")
			{
				this._dibujo.SetNombre(this.entNombre.Text);
				this._editorPresentador.OnAplicarNombreADimension(this._dibujo.Id,this.entNombre.Text);
			}
			foreach (var item in this._atributos)
			{
				// Each enumerated row is an object array of column values; column 0 is the only
				// column and holds the attribute string.
				string atributo = ((object[])item) [0].ToString ();
				this._editorPresentador.OnAgregarAtributoADimension(this._dibujo.Id, atributo);
				this._dibujo.AgregarAtributo(atributo);
			}
			// Redraws once, after the name and all attributes are in place.
			this._dibujo.ActualizarDibujo ();
			this.Destroy ();
		}

		protected void buttonCancel_Clicked (object sender, EventArgs e)
		{
			this.Destroy ();
		}

		/// <summary>
		/// Removes the selected row from the store only; nothing reaches the model until OK. With
		/// no selection, nothing happens.
		/// </summary>
		protected void btnEliminarAtributo_Clicked (object sender, EventArgs e)
		{
			TreeIter iterador;
			if (treeAtributos.Selection.GetSelected(out iterador))
				this._atributos.Remove (ref iterador);
		}

		/// <summary>
		/// Appends the entry text exactly as typed. The entry is not cleared, and empty or repeated
		/// names are added like any other.
		/// </summary>
		protected void btnAgregarAtributo_Clicked (object sender, EventArgs e)
		{
			this._atributos.AppendValues (this.entAtributo.Text);
		}

		#endregion
		#region IVistaEditor Members

		/// <summary>
		/// Lets the presenter write a name into the name entry.
		/// </summary>
		public void SetNombre (string texto)
		{
			this.entNombre.Text = texto;
		}

		#endregion

		/// <summary>
		/// Lays out the frame "Dimensión" holding three rows: the name row, the new-attribute row
		/// with Agregar, and the scrolled attribute list with Eliminar beside it. The two stock
		/// buttons go in the action area with Cancel and Ok responses, but their Clicked handlers
		/// do the work.
		/// </summary>
		protected virtual void Build ()
		{
			Stetic.Gui.Initialize (this);
			this.Name = "InterfazEscritorio.EditarDimensionDialog";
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
			this.vbox1 = new Gtk.VBox ();
			this.vbox1.Name = "vbox1";
			this.vbox1.Spacing = 6;
			// Fila del nombre
			this.hbox1 = new Gtk.HBox ();
			this.hbox1.Name = "hbox1";
			this.hbox1.Spacing = 6;
			this.label4 = new Gtk.Label ();
			this.label4.Name = "label4";
			this.label4.LabelProp = Mono.Unix.Catalog.GetString ("Nombre");
			this.hbox1.PackStart (this.label4, false, false, 0);
			this.entNombre = new Gtk.Entry ();
			this.entNombre.CanFocus = true;
			this.entNombre.Name = "entNombre";
			this.entNombre.IsEditable = true;
			this.hbox1.PackStart (this.entNombre, true, true, 0);
			this.vbox1.PackStart (this.hbox1, false, false, 0);
			// Fila del atributo nuevo
			this.hbox2 = new Gtk.HBox ();
			this.hbox2.Name = "hbox2";
			this.hbox2.Spacing = 6;
			this.label5 = new Gtk.Label ();
			this.label5.Name = "label5";
			this.label5.LabelProp = Mono.Unix.Catalog.GetString ("Nuevo Atributo");
			this.hbox2.PackStart (this.label5, false, false, 0);
			this.entAtributo = new Gtk.Entry ();
			this.entAtributo.CanFocus = true;
			this.entAtributo.Name = "entAtributo";
			this.entAtributo.IsEditable = true;
			this.hbox2.PackStart (this.entAtributo, true, true, 0);
			this.btnAgregarAtributo = new Gtk.Button ();
			this.btnAgregarAtributo.CanFocus = true;
			this.btnAgregarAtributo.Name = "btnAgregarAtributo";
			this.btnAgregarAtributo.UseUnderline = true;
			this.btnAgregarAtributo.Label = Mono.Unix.Catalog.GetString ("Agregar");
			this.hbox2.PackStart (this.btnAgregarAtributo, false, false, 0);
			this.vbox1.PackStart (this.hbox2, false, false, 0);
			// Lista de atributos y boton para eliminar el seleccionado
			this.hbox3 = new Gtk.HBox ();
			this.hbox3.Name = "hbox3";
			this.hbox3.Spacing = 6;
			this.GtkScrolledWindow1 = new Gtk.ScrolledWindow ();
			this.GtkScrolledWindow1.Name = "GtkScrolledWindow1";
			this.GtkScrolledWindow1.ShadowType = Gtk.ShadowType.In;
			// Fixes the list height at 150 pixels so the dialog, which is not resizable, keeps
			// room for several rows.
			this.GtkScrolledWindow1.HeightRequest = 150;
			this.treeAtributos = new Gtk.TreeView ();
			this.treeAtributos.CanFocus = true;
			this.treeAtributos.Name = "treeAtributos";
			this.GtkScrolledWindow1.Add (this.treeAtributos);
			this.hbox3.PackStart (this.GtkScrolledWindow1, true, true, 0);
			this.btnEliminarAtributo = new Gtk.Button ();
			this.btnEliminarAtributo.CanFocus = true;
			this.btnEliminarAtributo.Name = "btnEliminarAtributo";
			this.btnEliminarAtributo.UseUnderline = true;
			this.btnEliminarAtributo.Label = Mono.Unix.Catalog.GetString ("Eliminar");
			this.vbox2 = new Gtk.VBox ();
			this.vbox2.Name = "vbox2";
			this.vbox2.PackStart (this.btnEliminarAtributo, false, false, 0);
			this.hbox3.PackStart (this.vbox2, false, false, 0);
			this.vbox1.PackStart (this.hbox3, true, true, 0);
			this.GtkAlignment2.Add (this.vbox1);
			this.frame2.Add (this.GtkAlignment2);
			this.GtkLabel1 = new Gtk.Label ();
			this.GtkLabel1.Name = "GtkLabel1";
			this.GtkLabel1.LabelProp = Mono.Unix.Catalog.GetString ("<b>Dimensión</b>");
			this.GtkLabel1.UseMarkup = true;
			this.frame2.LabelWidget = this.GtkLabel1;
			cajaDialogo.PackStart (this.frame2, true, true, 0);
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
			this.AddActionWidget (this.buttonCancel, Gtk.ResponseType.Cancel);
			this.buttonOk = new Gtk.Button ();
			this.buttonOk.CanDefault = true;
			this.buttonOk.CanFocus = true;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseStock = true;
			this.buttonOk.UseUnderline = true;
			this.buttonOk.Label = "gtk-ok";
			this.AddActionWidget (this.buttonOk, Gtk.ResponseType.Ok);
			// Shows every child widget at once; without this, only the dialog window itself would
			// be visible.
			if ((this.Child != null)) {
				this.Child.ShowAll ();
			}
			this.DefaultWidth = 480;
			this.DefaultHeight = 320;
			this.Show ();
		}
	}
}
