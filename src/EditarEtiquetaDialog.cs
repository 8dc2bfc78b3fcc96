/*
 * Edits the text of one label in a small GTK dialog that acts as its own presenter's view. Build
 * lays out one text entry and the stock Cancel and OK buttons, and Inicializar fills the entry
 * from the drawing's annotation. The dimension dialog reads from the model instead. OK writes a
 * non-empty text to the drawing and to the model. The presenter stores it as the label
 * constructo's Nombre. OK then always redraws and closes.
 */
using System;
using Gtk;
using Presentador;
using InterfazEscritorio.Dibujo;

namespace InterfazEscritorio
{
	/// <summary>
	/// Dialog that edits the text of one label. OK writes it to the presenter and the drawing;
	/// an empty text keeps the current one.
	/// </summary>
	public class EditarEtiquetaDialog : Gtk.Dialog, IVistaEditor
	{
		protected IPresentadorEditor _editorPresentador;
		/// <summary>
		/// Set with an `as` cast, so it is null when the drawing passed in is not an
		/// EtiquetaDibujo.
		/// </summary>
		protected EtiquetaDibujo _dibujo;

		private Gtk.Frame frame2;
		private Gtk.Alignment GtkAlignment2;
		private Gtk.HBox hbox1;
		private Gtk.Label label4;
		private Gtk.Entry entTexto;
		private Gtk.Label GtkLabel1;
		private Gtk.Button buttonCancel;
		private Gtk.Button buttonOk;

		/// <summary>
		/// Build must run before Inicializar, which wires the buttons and fills the entry that
		/// Build creates.
		/// </summary>
		public EditarEtiquetaDialog(ConstructoDibujo etiqueta)
		{
			this._editorPresentador = new EditorPresentador(this);
			this._dibujo = etiqueta as EtiquetaDibujo;
			Build ();
			Inicializar();
		}

		/// <summary>
		/// The starting text comes from the drawing's GetAnotacion, not from the model.
		/// </summary>
		protected void Inicializar()
		{
			this.buttonCancel.Clicked += new EventHandler(buttonCancel_Clicked);
			this.buttonOk.Clicked += new EventHandler(buttonOk_Clicked);
			this.entTexto.Text = this._dibujo.GetAnotacion ();
		}

		protected void buttonOk_Clicked (object sender, EventArgs e)
		{
			// An empty entry leaves both the drawing's annotation and the model's name unchanged.
			if(entTexto.Text != "")
			{
				this._dibujo.SetAnotacion(this.entTexto.Text);
				this._editorPresentador.OnAplicarTextoAEtiqueta(this._dibujo.Id, this.entTexto.Text);
			}
			// Runs even when nothing was applied, so OK always repaints the label.
			this._dibujo.ActualizarDibujo ();
			this.Destroy ();
		}

		protected void buttonCancel_Clicked (object sender, EventArgs e)
		{
			this.Destroy ();
		}

		/// <summary>
		/// Lets the presenter write into the text entry.
		/// </summary>
		public void SetNombre (string texto)
		{
			this.entTexto.Text = texto;
		}

		/// <summary>
		/// Builds the frame "Etiqueta" with one labelled entry, then adds the stock Cancel and OK
		/// buttons to the action area with their response types.
		/// </summary>
		protected virtual void Build ()
		{
			Stetic.Gui.Initialize (this);
			this.Name = "InterfazEscritorio.EditarEtiquetaDialog";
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
			this.hbox1 = new Gtk.HBox ();
			this.hbox1.Name = "hbox1";
			this.hbox1.Spacing = 6;
			this.label4 = new Gtk.Label ();
			this.label4.Name = "label4";
			this.label4.LabelProp = Mono.Unix.Catalog.GetString ("Texto");
			this.hbox1.PackStart (this.label4, false, false, 0);
			this.entTexto = new Gtk.Entry ();
			this.entTexto.CanFocus = true;
			this.entTexto.Name = "entTexto";
			this.entTexto.IsEditable = true;
			this.hbox1.PackStart (this.entTexto, true, true, 0);
			this.GtkAlignment2.Add (this.hbox1);
			this.frame2.Add (this.GtkAlignment2);
			this.GtkLabel1 = new Gtk.Label ();
			this.GtkLabel1.Name = "GtkLabel1";
			this.GtkLabel1.LabelProp = Mono.Unix.Catalog.GetString ("<b>Etiqueta</b>");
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
			if ((this.Child != null)) {
				this.Child.ShowAll ();
			}
			// A short default height, since the dialog holds only one row.
			this.DefaultWidth = 400;
			this.DefaultHeight = 120;
			this.Show ();
		}
	}
}
