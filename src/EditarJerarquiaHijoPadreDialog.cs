/*
 * A modal-style GTK dialog that edits a parent-child hierarchy drawing. The constructor creates
 * the presenter, then Build lays out the widgets, and Inicializar connects the buttons, fills both
 * combos and loads the current origin cardinality and criterion from the presenter by the
 * drawing's Id. OK sends the chosen values back through the presenter, copies them onto the
 * drawing, redraws it and destroys the dialog. Cancel only destroys it.
 */
using System;
using Gtk;
using Presentador;
using InterfazEscritorio.Dibujo;

namespace InterfazEscritorio
	{
	public class EditarJerarquiaHijoPadreDialog : Gtk.Dialog, IVistaJerarquiaEditor
		{
		private Gtk.Frame frame1;
		private Gtk.Alignment GtkAlignment2;
		private Gtk.VBox vbox2;
		private Gtk.HBox hbox1;
		private Gtk.Label label2;
		private Gtk.Entry entCriterio;
		private Gtk.HBox hbox2;
		private Gtk.Label label3;
		private Gtk.ComboBox cboxCardOrigen;
		private Gtk.HBox hbox3;
		private Gtk.Label label4;
		private Gtk.ComboBox cboxCardDestino;
		private Gtk.Label GtkLabel2;
		private Gtk.Button buttonCancel;
		private Gtk.Button buttonOk;

		/// <summary>
		/// Presenter that reads and writes the model on behalf of this dialog; it is created with
		/// this view in the constructor.
		/// </summary>
		protected IPresentadorEditor _editor_presentador;
		/// <summary>
		/// Drawing being edited; its Id keys every presenter call, and it is updated directly on
		/// OK.
		/// </summary>
		protected JHijoPadreDibujo _dibujo;

		/// <summary>
		/// Builds the widget tree: a framed column of three rows (criterion entry, origin combo,
		/// destination combo) plus Cancel and OK buttons. The combos start empty here and get their
		/// models in Inicializar.
		/// </summary>
		protected virtual void Build ()
			{
			Stetic.Gui.Initialize (this);
			this.Name = "InterfazEscritorio.EditarJerarquiaHijoPadreDialog";
			this.Title = Mono.Unix.Catalog.GetString ("Edición");
			this.WindowPosition = Gtk.WindowPosition.CenterOnParent;
			this.Resizable = false;

			Gtk.VBox dialog_vbox = this.VBox;
			dialog_vbox.Name = "dialog1_VBox";
			dialog_vbox.BorderWidth = 2;

			this.frame1 = new Gtk.Frame ();
			this.frame1.Name = "frame1";
			this.frame1.ShadowType = Gtk.ShadowType.None;

			// Full-size alignment with a left padding of 12 indents the rows under the frame's
			// bold title.
			this.GtkAlignment2 = new Gtk.Alignment (0F, 0F, 1F, 1F);
			this.GtkAlignment2.Name = "GtkAlignment2";
			this.GtkAlignment2.LeftPadding = 12;

			this.vbox2 = new Gtk.VBox ();
			this.vbox2.Name = "vbox2";
			this.vbox2.Spacing = 6;

			// Fila del criterio
			this.hbox1 = new Gtk.HBox ();
			this.hbox1.Name = "hbox1";
			this.hbox1.Spacing = 6;

			this.label2 = new Gtk.Label ();
			this.label2.Name = "label2";
			this.label2.LabelProp = Mono.Unix.Catalog.GetString ("Criterio");
			this.hbox1.Add (this.label2);
			// Packing properties can only be set through the BoxChild wrapper after the widget has
			// been added.
			Gtk.Box.BoxChild hijo_label2 = (Gtk.Box.BoxChild) this.hbox1 [this.label2];
			hijo_label2.Position = 0;
			hijo_label2.Expand = false;
			hijo_label2.Fill = false;

			this.entCriterio = new Gtk.Entry ();
			this.entCriterio.CanFocus = true;
			this.entCriterio.Name = "entCriterio";
			this.entCriterio.IsEditable = true;
			this.hbox1.Add (this.entCriterio);
			Gtk.Box.BoxChild hijo_criterio = (Gtk.Box.BoxChild) this.hbox1 [this.entCriterio];
			hijo_criterio.Position = 1;

			this.vbox2.Add (this.hbox1);
			Gtk.Box.BoxChild hijo_hbox1 = (Gtk.Box.BoxChild) this.vbox2 [this.hbox1];
			hijo_hbox1.Position = 0;
			hijo_hbox1.Expand = false;
			hijo_hbox1.Fill = false;

			// Fila de la cardinalidad de origen
			this.hbox2 = new Gtk.HBox ();
			this.hbox2.Name = "hbox2";
			this.hbox2.Spacing = 6;

			this.label3 = new Gtk.Label ();
			this.label3.Name = "label3";
			this.label3.LabelProp = Mono.Unix.Catalog.GetString ("Cardinalidad Origen (Hijo)");
			this.hbox2.Add (this.label3);
			Gtk.Box.BoxChild hijo_label3 = (Gtk.Box.BoxChild) this.hbox2 [this.label3];
			hijo_label3.Position = 0;
			hijo_label3.Expand = false;
			hijo_label3.Fill = false;

			// The text-combo model created here is replaced by a two-column store in Inicializar.
			this.cboxCardOrigen = Gtk.ComboBox.NewText ();
			this.cboxCardOrigen.Name = "cboxCardOrigen";
			this.hbox2.Add (this.cboxCardOrigen);
			Gtk.Box.BoxChild hijo_origen = (Gtk.Box.BoxChild) this.hbox2 [this.cboxCardOrigen];
			hijo_origen.Position = 1;
			hijo_origen.Expand = false;
			hijo_origen.Fill = false;

			this.vbox2.Add (this.hbox2);
			Gtk.Box.BoxChild hijo_hbox2 = (Gtk.Box.BoxChild) this.vbox2 [this.hbox2];
			hijo_hbox2.Position = 1;
			hijo_hbox2.Expand = false;
			hijo_hbox2.Fill = false;

			// Fila de la cardinalidad de destino
			this.hbox3 = new Gtk.HBox ();
			this.hbox3.Name = "hbox3";
			this.hbox3.Spacing = 6;

			this.label4 = new Gtk.Label ();
			this.label4.Name = "label4";
			this.label4.LabelProp = Mono.Unix.Catalog.GetString ("Cardinalidad Destino (Padre)");
			this.hbox3.Add (this.label4);
			Gtk.Box.BoxChild hijo_label4 = (Gtk.Box.BoxChild) this.hbox3 [this.label4];
			hijo_label4.Position = 0;
			hijo_label4.Expand = false;
			hijo_label4.Fill = false;

			this.cboxCardDestino = Gtk.ComboBox.NewText ();
			this.cboxCardDestino.Name = "cboxCardDestino";
			this.hbox3.Add (this.cboxCardDestino);
			Gtk.Box.BoxChild hijo_destino = (Gtk.Box.BoxChild) this.hbox3 [this.cboxCardDestino];
			hijo_destino.Position = 1;
			hijo_destino.Expand = false;
			hijo_destino.Fill = false;

			this.vbox2.Add (this.hbox3);
			Gtk.Box.BoxChild hijo_hbox3 = (Gtk.Box.BoxChild) this.vbox2 [this.hbox3];
			hijo_hbox3.Position = 2;
			hijo_hbox3.Expand = false;
			hijo_hbox3.Fill = false;

			this.GtkAlignment2.Add (this.vbox2);
			this.frame1.Add (this.GtkAlignment2);

			this.GtkLabel2 = new Gtk.Label ();
			this.GtkLabel2.Name = "GtkLabel2";
			this.GtkLabel2.LabelProp = Mono.Unix.Catalog.GetString ("<b>Jerarquía : Padre-Hijo</b>");
			this.GtkLabel2.UseMarkup = true;
			this.frame1.LabelWidget = this.GtkLabel2;

			dialog_vbox.Add (this.frame1);
			Gtk.Box.BoxChild hijo_frame = (Gtk.Box.BoxChild) dialog_vbox [this.frame1];
			hijo_frame.Position = 0;
			hijo_frame.Expand = false;
			hijo_frame.Fill = false;

			// Area de botones
			Gtk.HButtonBox action_area = this.ActionArea;
			action_area.Name = "dialog1_ActionArea";
			action_area.Spacing = 10;
			action_area.BorderWidth = 5;
			action_area.LayoutStyle = Gtk.ButtonBoxStyle.End;

			this.buttonCancel = new Gtk.Button ();
			this.buttonCancel.CanDefault = true;
			this.buttonCancel.CanFocus = true;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseStock = true;
			this.buttonCancel.UseUnderline = true;
			this.buttonCancel.Label = "gtk-cancel";
			// Also ties each button to a dialog response, while the Clicked handlers connected in
			// Inicializar do the actual work.
			this.AddActionWidget (this.buttonCancel, Gtk.ResponseType.Cancel);
			Gtk.ButtonBox.ButtonBoxChild hijo_cancel = (Gtk.ButtonBox.ButtonBoxChild) action_area [this.buttonCancel];
			hijo_cancel.Expand = false;
			hijo_cancel.Fill = false;

			this.buttonOk = new Gtk.Button ();
			this.buttonOk.CanDefault = true;
			this.buttonOk.CanFocus = true;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseStock = true;
			this.buttonOk.UseUnderline = true;
			this.buttonOk.Label = "gtk-ok";
			this.AddActionWidget (this.buttonOk, Gtk.ResponseType.Ok);
			Gtk.ButtonBox.ButtonBoxChild hijo_ok = (Gtk.ButtonBox.ButtonBoxChild) action_area [this.buttonOk];
			hijo_ok.Position = 1;
			hijo_ok.Expand = false;
			hijo_ok.Fill = false;

			// Shows the children before the dialog itself so everything appears at once.
			if (this.Child != null)
				this.Child.ShowAll ();

			this.DefaultWidth = 589;
			this.DefaultHeight = 362;
			this.Show ();
			}

		/// <summary>
		/// Presenter creation must come before Build and Inicializar, because Inicializar queries
		/// it, and Build must run before Inicializar, which uses the widgets.
		/// </summary>
		public EditarJerarquiaHijoPadreDialog (ConstructoDibujo jerarquia) {
			this._dibujo = jerarquia as JHijoPadreDibujo;

			this._editor_presentador = new EditorPresentador(this);
			this.Build ();
			this.Inicializar ();
			}

		protected void Inicializar() {
			// Se conecta las acciones de los botones
			this.buttonOk.Clicked += new EventHandler (buttonOk_Clicked);
			this.buttonCancel.Clicked += new EventHandler (buttonCancel_Clicked);

			// Colocamos los datos del constructo, en las entradas.
			// En este caso, solo el criterio.
			// En caso de haber mas detalles, como multiplicidades,
			// habria que agregar mas entradas, labels o widgets.
			Gtk.ListStore card_origen_list_store = new Gtk.ListStore (typeof (string), typeof (string));
			card_origen_list_store.AppendValues("Uno (1)", "Uno");
			card_origen_list_store.AppendValues("Cero a uno (0..1)", "CeroAUno");
			card_origen_list_store.AppendValues("Uno a muchos (1..*)", "UnoAMuchos");
			card_origen_list_store.AppendValues("Cero a muchos (*)", "CeroAMuchos");

			Gtk.ListStore card_destino_list_store = new Gtk.ListStore (typeof (string), typeof (string));
			// The destination offers only "Uno", so the destination combo always stays on that
			// single row.
			card_destino_list_store.AppendValues("Uno (1)               ", "Uno");

			cboxCardOrigen.Model = card_origen_list_store;
			cboxCardDestino.Model = card_destino_list_store;

			// Row "0" is selected first so each combo has an active row even if the loaded value
			// matches no case in llenarComboBox.
			TreeIter iterator1;
			card_origen_list_store.GetIterFromString(out iterator1, "0");
			TreeIter iterator2;
			card_destino_list_store.GetIterFromString(out iterator2, "0");

			cboxCardOrigen.SetActiveIter(iterator1);
			cboxCardDestino.SetActiveIter(iterator2);

			// Only the origin is loaded from the model; the destination keeps its single default.
			ValorMultiplicidad v = this._editor_presentador.OnObtenerCardinalidadOrigen(this._dibujo.Id);
			llenarComboBox(cboxCardOrigen, v);
			entCriterio.Text = this._editor_presentador.OnObtenerNombrePorId (this._dibujo.Id);
			}

		/// <summary>
		/// Maps a multiplicity to the row path of the four-row origin store, in the append order
		/// used in Inicializar; for example, CeroAUno selects path "1", "Cero a uno (0..1)". A
		/// value with no case leaves the current selection unchanged.
		/// </summary>
		private void llenarComboBox(ComboBox combo, ValorMultiplicidad valor) {
			TreeIter iterator;

			switch(valor) {
				case ValorMultiplicidad.CeroAMuchos:
					combo.Model.GetIterFromString(out iterator, "3");
					combo.SetActiveIter (iterator);
					break;
				case ValorMultiplicidad.Uno:
					combo.Model.GetIterFromString(out iterator, "0");
					combo.SetActiveIter (iterator);
					break;
				case ValorMultiplicidad.CeroAUno:
					combo.Model.GetIterFromString(out iterator, "1");
					combo.SetActiveIter (iterator);
					break;
				case ValorMultiplicidad.UnoAMuchos:
					combo.Model.GetIterFromString(out iterator, "2");
					combo.SetActiveIter (iterator);
					break;
				}
			}

		private void buttonCancel_Clicked (object sender, EventArgs e)
		{
			this.Destroy();
			}

		/// <summary>
		/// Reads the key in column 1 of the active origin row, for example "UnoAMuchos", and
		/// converts it to a multiplicity through the presenter. The criterion is stored for
		/// destination index 0 and also applied as the association name. The drawing is then
		/// updated and redrawn directly so the canvas matches the model before the dialog closes.
		/// </summary>
		private void buttonOk_Clicked (object sender, EventArgs e)
		{
			TreeIter active_iter;

			// A row is always active here, because Inicializar selected one.
			cboxCardOrigen.GetActiveIter(out active_iter);
			string card = (string) cboxCardOrigen.Model.GetValue (active_iter, 1);
			ValorMultiplicidad card_origen = this._editor_presentador.MapearStringAValorMultiplicidad(card);
			this._editor_presentador.OnAsignarCardinalidadOrigen(this._dibujo.Id, card_origen);

			int indice_destino = 0;

			this._editor_presentador.OnAsignarCriterio(this._dibujo.Id, indice_destino, entCriterio.Text);
			this._editor_presentador.OnAplicarNombreAAsociacion (this._dibujo.Id, entCriterio.Text);

			this._dibujo.CardinalidadOrigen = card_origen;
			this._dibujo.Criterio = entCriterio.Text;
			this._dibujo.ActualizarDibujo ();

			this.Destroy();
			}

		public void SetCardinalidadOrigen(ValorMultiplicidad valor) {
			// Vista de implementacion de atributos.
			// No es necesario en este edicion de asociacion..
			}

		public void SetCardinalidadDestino(int indice_destino, ValorMultiplicidad valor) {
			// Vista de implementacion de atributos.
			// No es necesario en este edicion de asociacion..
			}

		/// <summary>
		/// Lets the presenter overwrite the criterion entry; Inicializar fills the same entry from
		/// OnObtenerNombrePorId.
		/// </summary>
		public void SetNombre(string texto) {
			this.entCriterio.Text = texto;
			}
		}
	}
