/*
 * Provides a GTK dialog that edits a distribution hierarchy drawing: its criterion text and its
 * origin and destination cardinalities. Values are loaded through an EditorPresentador created
 * with this dialog as its view, and accepted changes are written both to the presenter and to the
 * JDistribucionDibujo. The constructor must run in the order cast, presenter, Build, Inicializar,
 * because Inicializar uses the widgets Build creates and queries the presenter with the drawing's
 * Id. OK maps each combo's selected row to a ValorMultiplicidad through the model's hidden second
 * column, stores everything, redraws the drawing and destroys the dialog, while Cancel only
 * destroys it.
 */
using System;
using Gtk;
using Mono.Unix;
using Presentador;
using InterfazEscritorio.Dibujo;


namespace InterfazEscritorio
{
	public class EditarJerarquiaDistribucionDialog : Gtk.Dialog, IVistaJerarquiaEditor, IVistaEditor
	{
		private global::Gtk.Frame frame1;

		private global::Gtk.Alignment GtkAlignment2;

		private global::Gtk.VBox vbox2;

		private global::Gtk.HBox hbox1;

		private global::Gtk.Label label2;

		/// <summary>
		/// Holds the criterion text; it is filled in Inicializar and can also be overwritten
		/// through SetNombre.
		/// </summary>
		private global::Gtk.Entry entCriterio;

		private global::Gtk.HBox hbox2;

		private global::Gtk.Label label3;

		/// <summary>
		/// A text combo whose model Inicializar replaces with a two-column store: the shown label,
		/// then the name passed to MapearStringAValorMultiplicidad.
		/// </summary>
		private global::Gtk.ComboBox cboxCardOrigen;

		private global::Gtk.HBox hbox3;

		private global::Gtk.Label label4;

		private global::Gtk.ComboBox cboxCardDestino;

		private global::Gtk.Label GtkLabel2;

		private global::Gtk.Button buttonCancel;

		private global::Gtk.Button buttonOk;

		/// <summary>
		/// Presenter that reads and stores the hierarchy's values, keyed by the drawing's Id.
		/// </summary>
		protected IPresentadorEditor _editor_presentador;

		//referencia jerarquia en el dibujo
		protected JDistribucionDibujo _dibujo;

		/// <summary>
		/// Builds the widget tree: a frame with a bold markup title holding three rows (criterion
		/// entry, origin combo, destination combo), then Cancel and OK buttons tied to response
		/// types. It ends by showing the dialog.
		/// </summary>
		protected virtual void Build ()
		{
			global::Stetic.Gui.Initialize (this);
			// Widget InterfazEscritorio.EditarJerarquiaDistribucionDialog
			this.Name = "InterfazEscritorio.EditarJerarquiaDistribucionDialog";
			this.Title = global::Mono.Unix.Catalog.GetString ("Edición");
			this.WindowPosition = global::Gtk.WindowPosition.CenterOnParent;
			this.Resizable = false;

			global::Gtk.VBox dialog1_VBox = this.VBox;
			dialog1_VBox.Name = "dialog1_VBox";
			dialog1_VBox.BorderWidth = 2;

			this.frame1 = new global::Gtk.Frame ();
			this.frame1.Name = "frame1";
			this.frame1.ShadowType = global::Gtk.ShadowType.None;

			// The alignment fills the frame and indents its content by 12 pixels.
			this.GtkAlignment2 = new global::Gtk.Alignment (0F, 0F, 1F, 1F);
			this.GtkAlignment2.Name = "GtkAlignment2";
			this.GtkAlignment2.LeftPadding = 12;

			this.vbox2 = new global::Gtk.VBox ();
			this.vbox2.Name = "vbox2";
			this.vbox2.Spacing = 6;
			
			this.hbox1 = new global::Gtk.HBox ();
			this.hbox1.Name = "hbox1";
			this.hbox1.Spacing = 6;
			//Widget Gtk.Label
			this.label2 = new global::Gtk.Label ();
			this.label2.Name = "label2";
			this.label2.LabelProp = global::Mono.Unix.Catalog.GetString ("Criterio");
			this.hbox1.Add (this.label2);
			// The label is packed without expand or fill so it keeps its natural size, while the
			// entry, packed with default settings, takes the rest of the row.
			global::Gtk.Box.BoxChild hijo_label2 = ((global::Gtk.Box.BoxChild)(this.hbox1 [this.label2]));
			hijo_label2.Position = 0;
			hijo_label2.Expand = false;
			hijo_label2.Fill = false;
			
			this.entCriterio = new global::Gtk.Entry ();
			this.entCriterio.CanFocus = true;
			this.entCriterio.Name = "entCriterio";
			this.entCriterio.IsEditable = true;
			this.hbox1.Add (this.entCriterio);
			global::Gtk.Box.BoxChild hijo_criterio = ((global::Gtk.Box.BoxChild)(this.hbox1 [this.entCriterio]));
			hijo_criterio.Position = 1;
			this.vbox2.Add (this.hbox1);
			global::Gtk.Box.BoxChild hijo_hbox1 = ((global::Gtk.Box.BoxChild)(this.vbox2 [this.hbox1]));
			hijo_hbox1.Position = 0;
			hijo_hbox1.Expand = false;
			hijo_hbox1.Fill = false;

			this.hbox2 = new global::Gtk.HBox ();
			this.hbox2.Name = "hbox2";
			this.hbox2.Spacing = 6;
			//Widget Gtk.Label
			this.label3 = new global::Gtk.Label ();
			this.label3.Name = "label3";
			this.label3.LabelProp = global::Mono.Unix.Catalog.GetString ("Cardinalidad Origen (Hijo)");
			this.hbox2.Add (this.label3);
			global::Gtk.Box.BoxChild hijo_label3 = ((global::Gtk.Box.BoxChild)(this.hbox2 [this.label3]));
			hijo_label3.Position = 0;
			hijo_label3.Expand = false;
			hijo_label3.Fill = false;

			// ComboBox.NewText creates a text combo whose model is swapped out later in
			// Inicializar.
			this.cboxCardOrigen = Gtk.ComboBox.NewText ();
			this.cboxCardOrigen.Name = "cboxCardOrigen";
			this.hbox2.Add (this.cboxCardOrigen);
			global::Gtk.Box.BoxChild hijo_origen = ((global::Gtk.Box.BoxChild)(this.hbox2 [this.cboxCardOrigen]));
			hijo_origen.Position = 1;
			hijo_origen.Expand = false;
			hijo_origen.Fill = false;

			this.vbox2.Add (this.hbox2);
			global::Gtk.Box.BoxChild hijo_hbox2 = ((global::Gtk.Box.BoxChild)(this.vbox2 [this.hbox2]));
			hijo_hbox2.Position = 1;
			hijo_hbox2.Expand = false;
			hijo_hbox2.Fill = false;

			this.hbox3 = new global::Gtk.HBox ();
			this.hbox3.Name = "hbox3";
			this.hbox3.Spacing = 6;

			this.label4 = new global::Gtk.Label ();
			this.label4.Name = "label4";
			this.label4.LabelProp = global::Mono.Unix.Catalog.GetString ("Cardinalidad Destino (Padre)");
			this.hbox3.Add (this.label4);
			global::Gtk.Box.BoxChild hijo_label4 = ((global::Gtk.Box.BoxChild)(this.hbox3 [this.label4]));
			hijo_label4.Position = 0;
			hijo_label4.Expand = false;
			hijo_label4.Fill = false;

			this.cboxCardDestino = Gtk.ComboBox.NewText ();
			this.cboxCardDestino.Name = "cboxCardDestino";
			this.hbox3.Add (this.cboxCardDestino);
			global::Gtk.Box.BoxChild hijo_destino = ((global::Gtk.Box.BoxChild)(this.hbox3 [this.cboxCardDestino]));
			hijo_destino.Position = 1;
			hijo_destino.Expand = false;
			hijo_destino.Fill = false;

			this.vbox2.Add (this.hbox3);
			global::Gtk.Box.BoxChild hijo_hbox3 = ((global::Gtk.Box.BoxChild)(this.vbox2 [this.hbox3]));
			hijo_hbox3.Position = 2;
			hijo_hbox3.Expand = false;
			hijo_hbox3.Fill = false;

			this.GtkAlignment2.Add (this.vbox2);
			this.frame1.Add (this.GtkAlignment2);
			this.GtkLabel2 = new global::Gtk.Label ();
			this.GtkLabel2.Name = "GtkLabel2";
			// UseMarkup makes the <b> tags render as bold instead of showing as literal text.
			this.GtkLabel2.LabelProp = global::Mono.Unix.Catalog.GetString ("<b>Jerarquía con Factor de Distribución</b>");
			this.GtkLabel2.UseMarkup = true;
			this.frame1.LabelWidget = this.GtkLabel2;
			dialog1_VBox.Add (this.frame1);
			global::Gtk.Box.BoxChild hijo_frame = ((global::Gtk.Box.BoxChild)(dialog1_VBox [this.frame1]));
			hijo_frame.Position = 0;
			hijo_frame.Expand = false;
			hijo_frame.Fill = false;

			// Internal child InterfazEscritorio.EditarJerarquiaDistribucionDialog.ActionArea
			global::Gtk.HButtonBox action_area = this.ActionArea;
			action_area.Name = "dialog1_ActionArea";
			action_area.Spacing = 10;
			action_area.BorderWidth = 5;
			action_area.LayoutStyle = global::Gtk.ButtonBoxStyle.End;
			// Container child dialog1_ActionArea.Gtk.ButtonBox+ButtonBoxChild
			this.buttonCancel = new global::Gtk.Button ();
			this.buttonCancel.CanDefault = true;
			this.buttonCancel.CanFocus = true;
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.UseStock = true;
			this.buttonCancel.UseUnderline = true;
			this.buttonCancel.Label = "gtk-cancel";
			// AddActionWidget binds the button to a response type; the Clicked handlers attached
			// in Inicializar do the actual work.
			this.AddActionWidget (this.buttonCancel, Gtk.ResponseType.Cancel);
			global::Gtk.ButtonBox.ButtonBoxChild hijo_cancel = ((global::Gtk.ButtonBox.ButtonBoxChild)(action_area [this.buttonCancel]));
			hijo_cancel.Expand = false;
			hijo_cancel.Fill = false;

			// Container child dialog1_ActionArea.Gtk.ButtonBox+ButtonBoxChild
			this.buttonOk = new global::Gtk.Button ();
			this.buttonOk.CanDefault = true;
			this.buttonOk.CanFocus = true;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.UseStock = true;
			this.buttonOk.UseUnderline = true;
			this.buttonOk.Label = "gtk-ok";
			this.AddActionWidget (this.buttonOk, Gtk.ResponseType.Ok);
			global::Gtk.ButtonBox.ButtonBoxChild hijo_ok = ((global::Gtk.ButtonBox.ButtonBoxChild)(action_area [this.buttonOk]));
			hijo_ok.Position = 1;
			hijo_ok.Expand = false;
			hijo_ok.Fill = false;
			// Showing the child tree before Show makes every packed widget visible.
			if ((this.Child != null)) {
				this.Child.ShowAll ();
			}
			this.DefaultWidth = 589;
			this.DefaultHeight = 362;
			this.Show ();
		}	

		/// <summary>
		/// The argument must be a JDistribucionDibujo, because otherwise the as cast yields null
		/// and later code reads _dibujo.Id.
		/// </summary>
		public EditarJerarquiaDistribucionDialog (ConstructoDibujo jerarquia)
		{
			_dibujo = jerarquia as JDistribucionDibujo;

			// Created before Build, with this dialog as the view it reports back to.
			_editor_presentador = new EditorPresentador (this);

			this.Build ();

			//crear modelo de datos para combobox
			Inicializar ();
		}
		/// <summary>
		/// Wires the buttons, installs both combo models and preselects rows from the values the
		/// presenter has stored.
		/// </summary>
		protected void Inicializar ()
		{		
			//eventos para botones
			buttonOk.Clicked += new System.EventHandler (buttonOk_Clicked);
			buttonCancel.Clicked += new EventHandler (buttonCancel_Clicked);

			//crear modelo para combobox
			ListStore modelo_origen = new ListStore (typeof(string), typeof(string));

			modelo_origen.AppendValues ("Uno (1)", "Uno");
			modelo_origen.AppendValues ("Cero a uno (0..1)", "CeroAUno");
			modelo_origen.AppendValues ("Uno a muchos (1..*)", "UnoAMuchos");
			modelo_origen.AppendValues ("Cero a muchos (*)", "CeroAMuchos");

			// The destination combo gets identical rows in its own store.
			ListStore modelo_destino = new ListStore (typeof(string), typeof(string));

			modelo_destino.AppendValues ("Uno (1)", "Uno");
			modelo_destino.AppendValues ("Cero a uno (0..1)", "CeroAUno");
			modelo_destino.AppendValues ("Uno a muchos (1..*)", "UnoAMuchos");
			modelo_destino.AppendValues ("Cero a muchos (*)", "CeroAMuchos");

			//asignar modelo al objeto combobox
			cboxCardOrigen.Model = modelo_origen;
			cboxCardDestino.Model = modelo_destino;

			TreeIter iter_origen;
			TreeIter iter_destino;

			// Path "0" selects the first row as the starting choice, which stays active when
			// llenarComboBox gets a value it does not map.
			cboxCardOrigen.Model.GetIterFromString (out iter_origen, "0");
			cboxCardDestino.Model.GetIterFromString (out	iter_destino, "0");

			//asignar elemento activo en comboboxes
			cboxCardOrigen.SetActiveIter (iter_origen);
			cboxCardDestino.SetActiveIter (iter_destino);

			ValorMultiplicidad primerValorCard = _editor_presentador.OnObtenerCardinalidadOrigen (_dibujo.Id);
			// Only destination index 0 is read here and written in buttonOk_Clicked.
			ValorMultiplicidad segundoValorCard = _editor_presentador.OnObtenerCardinalidadDestino (_dibujo.Id, 0);

			llenarComboBox (this.cboxCardOrigen, primerValorCard);
			llenarComboBox (this.cboxCardDestino, segundoValorCard);
		
			// The criterion entry starts with the presenter's name for this Id.
			entCriterio.Text = _editor_presentador.OnObtenerNombrePorId (_dibujo.Id);
		}
	
		/// <summary>
		/// Selects the row for a multiplicity by path: MuchosAMuchos goes to row 3, UnoAUno to row
		/// 0, CeroAUno to row 1 and UnoAMuchos to row 2. Any other value leaves the current
		/// selection unchanged.
		/// </summary>
		private void llenarComboBox (ComboBox combo, ValorMultiplicidad valor)
		{
			TreeIter iter;
			switch (valor) {
			case ValorMultiplicidad.MuchosAMuchos:
				// Path strings address rows of the list store, so "3" is the fourth row appended
				// in Inicializar.
				combo.Model.GetIterFromString (out iter, "3");
				combo.SetActiveIter (iter);
				break;
			case ValorMultiplicidad.UnoAUno:
				combo.Model.GetIterFromString (out iter, "0");
				combo.SetActiveIter (iter);
				break;
			case ValorMultiplicidad.CeroAUno:
				combo.Model.GetIterFromString (out iter, "1");
				combo.SetActiveIter (iter);
				break;
			case ValorMultiplicidad.UnoAMuchos:
				combo.Model.GetIterFromString (out iter, "2");
				combo.SetActiveIter (iter);
				break;
			}
		}

		void buttonCancel_Clicked (object sender, System.EventArgs e)
		{
			// Closes without writing anything to the presenter or the drawing.
			this.Destroy ();
		}
		/// <summary>
		/// Reads both selections, stores them and the criterion through the presenter, copies them
		/// onto the drawing, redraws it and closes the dialog.
		/// </summary>
		private void buttonOk_Clicked (object sender, EventArgs e)
		{
			TreeIter iter;

			//capturar mutiplicidad origen
			cboxCardOrigen.GetActiveIter (out iter);		//obtener seleccion

			// Column 1 holds the name, such as "UnoAMuchos", not the label "Uno a muchos (1..*)".
			string valorcardenlacemodel = (string)cboxCardOrigen.Model.GetValue (iter, 1);
			ValorMultiplicidad cardOrigen = _editor_presentador.MapearStringAValorMultiplicidad (
                                                       valorcardenlacemodel);

			cboxCardDestino.GetActiveIter (out iter);		//obtener seleccion

			valorcardenlacemodel = (string)cboxCardDestino.Model.GetValue (iter, 1);
			ValorMultiplicidad cardDestino = _editor_presentador.MapearStringAValorMultiplicidad (
                                                        valorcardenlacemodel);
	
			_editor_presentador.OnAsignarCardinalidadOrigen (_dibujo.Id, cardOrigen);
			_editor_presentador.OnAsignarCardinalidadDestino (_dibujo.Id, 0, cardDestino);

			// The same entry text is stored both as the criterion for destination 0 and as the
			// association's name.
			_editor_presentador.OnAsignarCriterio (_dibujo.Id, 0, entCriterio.Text);
			_editor_presentador.OnAplicarNombreAAsociacion (_dibujo.Id, entCriterio.Text);

			//actualizar informacion en dibujo
			_dibujo.CardinalidadOrigen = cardOrigen;
			_dibujo.CardinalidadDestino = cardDestino;
			_dibujo.Criterio = entCriterio.Text;
			_dibujo.ActualizarDibujo ();

			this.Destroy ();
		}

		#region  IVistaJerarquiaEditor implementacion

		public void SetCardinalidadOrigen (ValorMultiplicidad valor)
		{
			//opcional
		}

		public void SetCardinalidadDestino (int indice_destino, ValorMultiplicidad valor)
		{
			//opcional
		}

		/// <summary>
		/// Presenter callback that overwrites the criterion entry with the given text.
		/// </summary>
		public void SetNombre (string texto)
		{
			entCriterio.Text = texto;
		}

		#endregion
	}
}
