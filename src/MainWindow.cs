using System;
using System.IO;
using System.Reflection;
using System.Linq;
using Gtk;
using Gdk;
using InterfazEscritorio;
using InterfazEscritorio.Dibujo;
using Presentador;

/// <summary>
/// Main window of the editor and the view for the visualizer presenter. Canvas clicks are read
/// through a mode state machine (actualModo), which decides whether a click places, selects,
/// associates or links items into a hierarchy.
/// </summary>
public class MainWindow : Gtk.Window, Presentador.IVistaVisualizador
{
	// acciones del menu y de la barra de herramientas
	private Gtk.UIManager UIManager;
	private Gtk.Action ArchivoAction;
	private Gtk.Action BotnAction;
	private Gtk.Action HolaAction;
	private Gtk.Action ArchivoAction1;
	private Gtk.Action NuevoAction;
	private Gtk.Action AbrirAction;
	private Gtk.Action GuardarAction;
	private Gtk.Action GuardarComoAction;
	private Gtk.Action CortarAction;
	private Gtk.Action CopiarAction;
	private Gtk.Action PegarAction;
	private Gtk.Action justifyFillAction;
	private Gtk.Action ObtenerXMLAction;
	
	// controles de la ventana
	private Gtk.VBox vbox2;
	private Gtk.MenuBar menubar3;
	private Gtk.Toolbar toolbar3;
	private Gtk.HPaned hpaned2;
	private Gtk.VPaned vpaned1;
	private Gtk.ScrolledWindow GtkScrolledWindow1;
	private Gtk.Fixed fixedPanelNotacion;
	private InterfazEscritorio.LienzoWidget lienzowidget1;
	private Gtk.Statusbar statusbar2;
	
	// bandera para mensajes de depuracion
	private static bool _debug_msg = false;
	
	// visualizador de constructos multidimensionales en codigo xhtml/javascript
	private IPresentadorVisualizador vslPresentador;
	private string _doc;
	private VisualizadorWidget vw;
	private InterfazModo actualModo;
	private ConstructoGrafico conEscogido;
	private Presentador.AccionJerarquia accion_jerarquia;
	private Guid _origen;
	private ConstructoGrafico _origentipo;
	private Guid _destino;
	private Guid _destino2;
	private ConstructoGrafico _destinotipo;
	private Guid _seleccion_id;
	private string nombrearchivo;
	private string titulo;
	private bool archivo_guardado;
	
	
	public MainWindow () : 
		base (Gtk.WindowType.Toplevel)
	{
		// Build must run first. It creates fixedPanelNotacion, vpaned1, statusbar2 and
		// lienzowidget1, and everything below uses them.
		Build ();
		
		// Presentador visualizador de constructos en xhtml/javascript
		vslPresentador = new VisualizadorPresentador(this);
		
		// Esto es para el layout
		vw = new VisualizadorWidget();
		
		
		//----------------------------------------------//
		
		// preparar panel de controles
		inicializarPaleta(this.fixedPanelNotacion);
		
		// preparar modo de interaccion
		actualModo = InterfazModo.Standby;
		_seleccion_id = Guid.Empty;
		// This sets the window cursor through GdkWindow. That works here only because Build has
		// already called Show(), which gives the window its GdkWindow.
		ActualizarEstadoInterfaz(this.statusbar2);
		
		// preparar visualizador de arbol multidimensional
		this.vpaned1.Add2(vw);
		
		// inicializar nombre de documento
		nombrearchivo = "SinTitulo.mxml";
		// Until a Save or Open succeeds, Save always asks for a file name.
		archivo_guardado = false;
		
		// preparar titulo de la ventana de la aplicacion
		titulo = "MetricTape Prototipo versión alfa";
		RefrescarTitulo();
		
		// preparar icono de la aplicacion
		this.Icon = new Gdk.Pixbuf("recursos/medida.gif");
		
		// manejador de eventos en el lienzo del modelo multidimensional
		this.lienzowidget1.ButtonPressEvent += new ButtonPressEventHandler(OnLienzoWidget1ButtonPressEvent);
		
		// manejador de evento en el lienzo del modelo multidimensional
		this.KeyPressEvent += new KeyPressEventHandler(OnLienzoWidget1KeyPressEvent);
		
		// mostrar la ventana principal
		this.ShowAll();
	}
	
	// construye los controles, el menu y la barra de herramientas de la ventana
	protected virtual void Build ()
	{
		Stetic.Gui.Initialize(this);
		
		// acciones
		this.UIManager = new Gtk.UIManager();
		Gtk.ActionGroup grupo = new Gtk.ActionGroup("Default");
		this.ArchivoAction = AgregarAccion(grupo, "ArchivoAction", "Archivo", null);
		this.BotnAction = AgregarAccion(grupo, "BotnAction", "Botón", null);
		this.HolaAction = AgregarAccion(grupo, "HolaAction", "Hola", null);
		this.ArchivoAction1 = AgregarAccion(grupo, "ArchivoAction1", "Archivo", null);
		this.NuevoAction = AgregarAccion(grupo, "NuevoAction", "Nuevo", null);
		this.AbrirAction = AgregarAccion(grupo, "AbrirAction", "Abrir...", null);
		this.GuardarAction = AgregarAccion(grupo, "GuardarAction", "Guardar", null);
		this.GuardarComoAction = AgregarAccion(grupo, "GuardarComoAction", "Guardar como...", null);
		this.CortarAction = AgregarAccion(grupo, "CortarAction", "Cortar", null);
		this.CopiarAction = AgregarAccion(grupo, "CopiarAction", "Copiar", null);
		this.PegarAction = AgregarAccion(grupo, "PegarAction", "Pegar", null);
		this.justifyFillAction = AgregarAccion(grupo, "justifyFillAction", "Obtener XML", "gtk-justify-fill");
		this.ObtenerXMLAction = AgregarAccion(grupo, "ObtenerXMLAction", "Obtener XML", null);
		this.UIManager.InsertActionGroup(grupo, 0);
		this.AddAccelGroup(this.UIManager.AccelGroup);
		
		// ventana principal
		this.Name = "MainWindow";
		this.Title = Mono.Unix.Catalog.GetString("MainWindow");
		this.WindowPosition = Gtk.WindowPosition.CenterOnParent;
		
		// contenedor vertical
		this.vbox2 = new Gtk.VBox();
		this.vbox2.Name = "vbox2";
		this.vbox2.Spacing = 6;
		
		// barra de menu
		this.UIManager.AddUiFromString(
			"<ui><menubar name='menubar3'><menu name='ArchivoAction1' action='ArchivoAction1'>" +
			"<menuitem name='NuevoAction' action='NuevoAction'/>" +
			"<menuitem name='AbrirAction' action='AbrirAction'/>" +
			"<menuitem name='GuardarAction' action='GuardarAction'/>" +
			"<menuitem name='GuardarComoAction' action='GuardarComoAction'/>" +
			"<menuitem name='ObtenerXMLAction' action='ObtenerXMLAction'/>" +
			"</menu></menubar></ui>");
		this.menubar3 = (Gtk.MenuBar)this.UIManager.GetWidget("/menubar3");
		this.menubar3.Name = "menubar3";
		this.vbox2.Add(this.menubar3);
		// Packing is set after Add, through the child wrapper. Expand and Fill are false so the
		// menu keeps its natural height.
		Gtk.Box.BoxChild hijoMenu = (Gtk.Box.BoxChild)this.vbox2[this.menubar3];
		hijoMenu.Position = 0;
		hijoMenu.Expand = false;
		hijoMenu.Fill = false;
		
		// barra de herramientas
		this.UIManager.AddUiFromString(
			"<ui><toolbar name='toolbar3'>" +
			"<toolitem name='ObtenerXMLAction' action='ObtenerXMLAction'/>" +
			"<toolitem name='CortarAction' action='CortarAction'/>" +
			"<toolitem name='CopiarAction' action='CopiarAction'/>" +
			"<toolitem name='PegarAction' action='PegarAction'/>" +
			"<toolitem name='GuardarAction' action='GuardarAction'/>" +
			"</toolbar></ui>");
		this.toolbar3 = (Gtk.Toolbar)this.UIManager.GetWidget("/toolbar3");
		this.toolbar3.Name = "toolbar3";
		this.toolbar3.ShowArrow = false;
		this.vbox2.Add(this.toolbar3);
		Gtk.Box.BoxChild hijoHerramientas = (Gtk.Box.BoxChild)this.vbox2[this.toolbar3];
		hijoHerramientas.Position = 1;
		hijoHerramientas.Expand = false;
		hijoHerramientas.Fill = false;
		
		// panel horizontal: paleta y arbol a la izquierda, lienzo a la derecha
		this.hpaned2 = new Gtk.HPaned();
		this.hpaned2.CanFocus = true;
		this.hpaned2.Name = "hpaned2";
		// Starting split positions in pixels: 170 for the left column and 120 for the palette
		// height. Resize and Shrink are false on the left panes so that extra window space goes to
		// the canvas.
		this.hpaned2.Position = 170;
		
		this.vpaned1 = new Gtk.VPaned();
		this.vpaned1.WidthRequest = 220;
		this.vpaned1.CanFocus = true;
		this.vpaned1.Name = "vpaned1";
		this.vpaned1.Position = 120;
		
		// paleta de notacion
		this.GtkScrolledWindow1 = new Gtk.ScrolledWindow();
		this.GtkScrolledWindow1.HeightRequest = 120;
		this.GtkScrolledWindow1.Name = "GtkScrolledWindow1";
		this.GtkScrolledWindow1.ShadowType = Gtk.ShadowType.In;
		Gtk.Viewport vista = new Gtk.Viewport();
		vista.ShadowType = Gtk.ShadowType.None;
		this.fixedPanelNotacion = new Gtk.Fixed();
		this.fixedPanelNotacion.Name = "fixedPanelNotacion";
		this.fixedPanelNotacion.HasWindow = false;
		vista.Add(this.fixedPanelNotacion);
		this.GtkScrolledWindow1.Add(vista);
		this.vpaned1.Add(this.GtkScrolledWindow1);
		Gtk.Paned.PanedChild hijoPaleta = (Gtk.Paned.PanedChild)this.vpaned1[this.GtkScrolledWindow1];
		hijoPaleta.Resize = false;
		hijoPaleta.Shrink = false;
		
		this.hpaned2.Add(this.vpaned1);
		Gtk.Paned.PanedChild hijoIzquierdo = (Gtk.Paned.PanedChild)this.hpaned2[this.vpaned1];
		hijoIzquierdo.Resize = false;
		hijoIzquierdo.Shrink = false;
		
		// lienzo del modelo multidimensional
		this.lienzowidget1 = new InterfazEscritorio.LienzoWidget();
		// The canvas receives button presses only with this mask. Without it the mode state
		// machine never sees a click.
		this.lienzowidget1.Events = Gdk.EventMask.ButtonPressMask;
		this.lienzowidget1.Name = "lienzowidget1";
		this.hpaned2.Add(this.lienzowidget1);
		
		this.vbox2.Add(this.hpaned2);
		Gtk.Box.BoxChild hijoPaneles = (Gtk.Box.BoxChild)this.vbox2[this.hpaned2];
		hijoPaneles.Position = 2;
		
		// barra de estado
		this.statusbar2 = new Gtk.Statusbar();
		this.statusbar2.Name = "statusbar2";
		this.statusbar2.Spacing = 6;
		this.vbox2.Add(this.statusbar2);
		Gtk.Box.BoxChild hijoEstado = (Gtk.Box.BoxChild)this.vbox2[this.statusbar2];
		hijoEstado.Position = 3;
		hijoEstado.Expand = false;
		hijoEstado.Fill = false;
		
		this.Add(this.vbox2);
		if( this.Child != null )
		{
			this.Child.ShowAll();
		}
		this.DefaultWidth = 918;
		this.DefaultHeight = 651;
		// Showing the window here creates its GdkWindow, which the constructor needs when it sets
		// the cursor.
		this.Show();
		
		// manejadores de eventos
		this.DeleteEvent += new DeleteEventHandler(OnDeleteEvent);
		this.GuardarAction.Activated += new EventHandler(OnGuardarActionActivated);
		this.ObtenerXMLAction.Activated += new EventHandler(OnObtenerXMLActionActivated);
		this.AbrirAction.Activated += new EventHandler(OnAbrirActionActivated);
		this.GuardarComoAction.Activated += new EventHandler(OnGuardarComoActionActivated);
	}
	
	/// <summary>
	/// Creates an action with a translated label and adds it to the group with no accelerator.
	/// stockId may be null when the action has no stock icon.
	/// </summary>
	private Gtk.Action AgregarAccion(Gtk.ActionGroup grupo, string nombre, string etiqueta, string stockId)
	{
		Gtk.Action accion = new Gtk.Action(nombre, Mono.Unix.Catalog.GetString(etiqueta), null, stockId);
		accion.ShortLabel = Mono.Unix.Catalog.GetString(etiqueta);
		grupo.Add(accion, null);
		return accion;
	}
	
	protected void RefrescarTitulo()
	{	
		this.Title = nombrearchivo + " - " + titulo;
	}

	protected void inicializarPaleta(Gtk.Fixed fxPanel)
	{
		// The palette images are embedded resources of this assembly, loaded by their manifest
		// names.
		Assembly assembly = Assembly.Load("InterfazEscritorio");
		Gtk.Button button;
		Gtk.Image img;
			
		Stream recurso;	
			
		// boton 0 de la paleta
		recurso = assembly.GetManifestResourceStream(
						"InterfazEscritorio.recursos.simplemd_btn_hecho.gif");
		img = new Gtk.Image(recurso);
		button = new Gtk.Button();
		button.Child = img;
		button.Clicked += delegate {
			actualModo = InterfazModo.AgregandoConstructo;
			conEscogido = ConstructoGrafico.Hecho;
			ActualizarEstadoInterfaz( this.statusbar2 );		
		};
		button.TooltipText = "Hecho";
		fxPanel.Add(button);
		// Children[i] is the button just added, because Fixed keeps insertion order. The buttons
		// sit on a 50-pixel grid, four to a row.
		fxPanel.Move( fxPanel.Children[0], 10, 10);
				
		// boton 1 de la paleta
		recurso = assembly.GetManifestResourceStream(
						"InterfazEscritorio.recursos.simplemd_btn_dimension.gif");
		img = new Gtk.Image(recurso);
		button = new Gtk.Button();
		button.Child = img;
		button.Clicked += delegate {
			actualModo = InterfazModo.AgregandoConstructo;
			conEscogido = ConstructoGrafico.Dimension;
			ActualizarEstadoInterfaz( this.statusbar2 );		
		};
		button.TooltipText = "Dimensión";		
		fxPanel.Add(button);
		fxPanel.Move( fxPanel.Children[1], 60, 10);
		
		// boton 2 de la paleta
		recurso = assembly.GetManifestResourceStream(
						"InterfazEscritorio.recursos.simplemd_btn_asoc.gif");
		img = new Gtk.Image(recurso);
		button = new Gtk.Button();
		button.Child = img;
		button.Clicked += delegate {
			// An association is built from two clicks, so this button enters origin selection
			// instead of placing an item.
			actualModo = InterfazModo.SeleccionandoOrigen;
			conEscogido = ConstructoGrafico.Asociacion;
			ActualizarEstadoInterfaz( this.statusbar2 );		
		};
		button.TooltipText = "Asociación";
		fxPanel.Add(button);
		fxPanel.Move( fxPanel.Children[2], 110, 10);
		
		// boton 3 de la paleta
		recurso = assembly.GetManifestResourceStream(
						"InterfazEscritorio.recursos.simplemd_btn_etiqueta.gif");
		img = new Gtk.Image(recurso);
		button = new Gtk.Button();
		button.Child = img;
		button.Clicked += delegate {
			actualModo = InterfazModo.AgregandoConstructo;
			conEscogido = ConstructoGrafico.Etiqueta;
			ActualizarEstadoInterfaz( this.statusbar2 );		
		};
		button.TooltipText = "Etiqueta";		
		fxPanel.Add(button);
		fxPanel.Move( fxPanel.Children[3], 160, 10);
		
		// boton 4 de la paleta
		recurso = assembly.GetManifestResourceStream(
						"InterfazEscritorio.recursos.simplemd_btn_jerarquia.gif");
		img = new Gtk.Image(recurso);
		button = new Gtk.Button();
		button.Child = img;
		button.Clicked += delegate {
			actualModo = InterfazModo.SeleccionandoJerarquiaOrigen;
			conEscogido = ConstructoGrafico.Jerarquia;
			// The three hierarchy buttons share one mode. accion_jerarquia records which kind of
			// hierarchy to build once the destination is chosen.
			accion_jerarquia = Presentador.AccionJerarquia.JerarquiaHijoPadre;
			ActualizarEstadoInterfaz( this.statusbar2 );		
		};
		button.TooltipText = "Jerarquía Hijo-Padre";		
		fxPanel.Add(button);
		fxPanel.Move( fxPanel.Children[4], 10, 60);
		
		// boton 5 de la paleta
		recurso = assembly.GetManifestResourceStream(
						"InterfazEscritorio.recursos.simplemd_btn_jdistribucion.gif");
		img = new Gtk.Image(recurso);
		button = new Gtk.Button();
		button.Child = img;
		button.Clicked += delegate {
			actualModo = InterfazModo.SeleccionandoJerarquiaOrigen;
			conEscogido = ConstructoGrafico.Jerarquia;
			accion_jerarquia = Presentador.AccionJerarquia.JerarquiaDistribucion;
			ActualizarEstadoInterfaz( this.statusbar2 );		
		};
		button.TooltipText = "Jerarquía con Factor de Distribución";		
		fxPanel.Add(button);
		fxPanel.Move( fxPanel.Children[5], 60, 60);
		
		// boton 6 de la paleta
		recurso = assembly.GetManifestResourceStream(
						"InterfazEscritorio.recursos.simplemd_btn_jexclusividad.gif");
		img = new Gtk.Image(recurso);
		button = new Gtk.Button();
		button.Child = img;
		button.Clicked += delegate {
			actualModo = InterfazModo.SeleccionandoJerarquiaOrigen;
			conEscogido = ConstructoGrafico.Jerarquia;
			accion_jerarquia = Presentador.AccionJerarquia.JerarquiaExclusividad;
			ActualizarEstadoInterfaz( this.statusbar2 );		
		};
		button.TooltipText = "Jerarquía con Relación de Exclusividad";		
		fxPanel.Add(button);
		fxPanel.Move( fxPanel.Children[6], 110, 60);
		
		fxPanel.ShowAll();
	}
	
	protected void OnLienzoWidget1KeyPressEvent (object o, Gtk.KeyPressEventArgs args)
	{
		// Escape cancels any pending multi-click operation and clears the selection.
		if( args.Event.Key == Gdk.Key.Escape ) // ESCAPE
		{
			actualModo = InterfazModo.Standby;
			_seleccion_id = Guid.Empty;
			lienzowidget1.SeleccionarConstructoPorId( _seleccion_id );
			ActualizarEstadoInterfaz( statusbar2 );
		}
		else if ( args.Event.Key == Gdk.Key.Delete ) // SUPRIMIR
		{
			// Delete removes the selected item, and the links that end on it, from both the canvas
			// and the tree. The selection is then cleared even when it was already empty.
			BorrarEnlacesPorId(_seleccion_id);
			lienzowidget1.BorrarConstructoPorId(_seleccion_id);
			vw.BorrarFilaPorId(_seleccion_id);
			actualModo = InterfazModo.Standby;
			_seleccion_id = Guid.Empty;			
			ActualizarEstadoInterfaz( statusbar2 );
		}
	}
	
	/// <summary>
	/// Removes from the canvas, which tells the presenter, and from the tree every association
	/// and hierarchy that ends on the item. The second destination of an exclusivity may be
	/// another link, so the links that end on each removed link go first.
	/// </summary>
	protected void BorrarEnlacesPorId(Guid id)
	{
		foreach( ConstructoDibujo enlace in lienzowidget1.GetAsociacionesInvolucradasPorId(id)
				.Concat(lienzowidget1.GetJerarquiasInvolucradasPorId(id)) )
		{
			BorrarEnlacesPorId(enlace.Id);
			lienzowidget1.BorrarConstructoPorId(enlace.Id);
			vw.BorrarFilaPorId(enlace.Id);
		}
	}
	
	protected void OnDeleteEvent (object sender, DeleteEventArgs a)
	{
		Gtk.Application.Quit();
		// RetVal true stops GTK's default destroy handling, since quitting the main loop already
		// ends the application.
		a.RetVal = true;
	}
	
	/// <summary>
	/// Shows a modal info dialog and waits for it to close.
	/// </summary>
	protected virtual void OnDgaLienzoButtonPressEvent (object o, Gtk.ButtonPressEventArgs args)
	{
		MessageDialog msgdlg = new MessageDialog(
			this, DialogFlags.Modal, MessageType.Info, 
			ButtonsType.Ok, "ButtonPress en lienzo");
		msgdlg.Run();
		msgdlg.Destroy();
	}
	
	/// <summary>
	/// Dispatches a canvas click according to the current mode. Every path ends by refreshing the
	/// status bar, so the cursor and message always follow the new mode.
	/// </summary>
	protected virtual void OnLienzoWidget1ButtonPressEvent(object o, Gtk.ButtonPressEventArgs args)
	{
		Guid id;
	
		////// para crear un grafico de asociacion
		// modo seleccionando origen
		
		switch(actualModo)
		{
			// The association parameters are reset first, so a stale origin or destination from an
			// earlier operation can never leak into this one.
			case InterfazModo.SeleccionandoOrigen:
				// iniciar parametros de asociacion
				_origen = Guid.Empty;
				_origentipo = ConstructoGrafico.Null;
				_destino = Guid.Empty;
				_destinotipo = ConstructoGrafico.Null;
				
				id = lienzowidget1.BuscarConstructoPorCoordenadas((int)args.Event.X , (int)args.Event.Y);
				
				// A click on empty canvas cancels the association.
				if( id.Equals(Guid.Empty) )
				{
					actualModo = InterfazModo.Standby;
				}
				else
				{
					_origen = id;
					_origentipo = lienzowidget1.GetTipoConstructoPorId(id);
					actualModo = InterfazModo.SeleccionandoDestino;
				}

				break;
				
			case InterfazModo.SeleccionandoDestino:
				
				id = lienzowidget1.BuscarConstructoPorCoordenadas((int)args.Event.X , (int)args.Event.Y);
				
				if( id.Equals(Guid.Empty) )
				{
					// A miss on the destination returns to origin selection, so the user can start
					// the association again.
					actualModo = InterfazModo.SeleccionandoOrigen;
				} 
				else 
				{
					_destino = id;
					
					// Both types are read again at this point, so the checks below use the items
					// as they are now.
					_origentipo = lienzowidget1.GetTipoConstructoPorId(_origen);
					_destinotipo = lienzowidget1.GetTipoConstructoPorId(_destino);
				
					if( _origen.Equals(Guid.Empty) )
					{
						actualModo = InterfazModo.Standby;
					}
					
					// caso de alerta: el destino es una asociacion o una jerarquia
					else if ( _destinotipo.Equals(ConstructoGrafico.Asociacion) || _destinotipo.Equals(ConstructoGrafico.Jerarquia) )
					{
						actualModo = InterfazModo.Standby;
					}
					
					// caso de alerta: el origen es el mismo que el destino
					else if( _destino.Equals(_origen) )
					{
						actualModo = InterfazModo.Standby;
					}
					
					// caso feliz
					else
					{
						//cambiar lienzo
						if( _origentipo.Equals(ConstructoGrafico.Asociacion) || _origentipo.Equals(ConstructoGrafico.Jerarquia) )
						{
							// los grafos no dirigidos satisfacen a.b = b.a
							// los grafos dirigidos son necesarios en la asociacion de etiquetan-hecho o jerarquia-hecho
							lienzowidget1.AgregarDestino(_origen, _destino);
						}
						else
							lienzowidget1.AsociarConstructos(_origen, _destino); // grafo no dirigido
						// por el arbol
						vw.RefrescarVisualizador();
						
						actualModo = InterfazModo.Standby;
					}
				}
				
				break;
				
			case InterfazModo.Standby:
				// primero el supuesto de que el click se haya hecho con el boton izquierdo
				// la idea es seleccionar un constructo previo para hacer una operacion como
				// asociar, disociar, eliminar o cambiar sus propiedades
				if( args.Event.Button == 1 )
				{
					// A click on empty canvas yields Guid.Empty, which makes the selection empty.
					_seleccion_id = lienzowidget1.BuscarConstructoPorCoordenadas((int)args.Event.X , (int)args.Event.Y);

					conEscogido = lienzowidget1.SeleccionarConstructoPorId( _seleccion_id );
					
					// resaltar constructo en el arbol
					vw.SeleccionarNodoPorId( _seleccion_id );
	
					string mensaje;
					// The selection message is printed only when _debug_msg is set.
					if( conEscogido.Equals(ConstructoGrafico.Null) )
					{
						mensaje = "Ningún Elemento seleccionado.";
					} 
					else 
					{
						mensaje = "Seleccionado(a) " + conEscogido.ToString() + 
							" <<" + _seleccion_id.ToString() + ">>";
					}
				
					if( _debug_msg ) Console.WriteLine( mensaje );
					
					vw.RefrescarVisualizador();
				}
				// un click derecho significa que el usuario quiere cambiar las opciones
				// de un constructo (hecho, dimension, asociacion, etiqueta, jerarquia)
				else if( args.Event.Button == 3 && _seleccion_id != Guid.Empty )
				{
					ConstructoDibujo constructo;
					// The dialog follows the selected item; conEscogido may since name a palette
					// choice.
					switch(lienzowidget1.GetTipoConstructoPorId(_seleccion_id))
					{
						case ConstructoGrafico.Hecho:
							constructo = lienzowidget1.GetDibujoPorId(_seleccion_id);
							EditarHechoDialog dlghecho = new EditarHechoDialog(constructo);
							dlghecho.Run();
							lienzowidget1.RefrescarAreaVisible();
							break;
							
						case ConstructoGrafico.Dimension:
							constructo = lienzowidget1.GetDibujoPorId(_seleccion_id);
							EditarDimensionDialog dlgdims = new EditarDimensionDialog(constructo);
							dlgdims.Run();
							lienzowidget1.RefrescarAreaVisible();
							break;
							
						case ConstructoGrafico.Etiqueta:
							constructo = lienzowidget1.GetDibujoPorId(_seleccion_id);
							EditarEtiquetaDialog dlgetiqueta = new EditarEtiquetaDialog(constructo);
							dlgetiqueta.Run();
							lienzowidget1.RefrescarAreaVisible();
							break;
							
						case ConstructoGrafico.Jerarquia:
							constructo = lienzowidget1.GetDibujoPorId(_seleccion_id);
							// Only child-parent and distribution hierarchies have an edit dialog.
							// Other hierarchy kinds just cause a canvas refresh.
							if( constructo is JHijoPadreDibujo )
							{
								EditarJerarquiaHijoPadreDialog dlgjhp = new EditarJerarquiaHijoPadreDialog(constructo);
								dlgjhp.Run();
							}
							else if( constructo is JDistribucionDibujo )
							{
								EditarJerarquiaDistribucionDialog dlgjdist = new EditarJerarquiaDistribucionDialog(constructo);								
								dlgjdist.Run();
							}
							lienzowidget1.RefrescarAreaVisible();							
							break;
							
						case ConstructoGrafico.Asociacion:
							lienzowidget1.RefrescarAreaVisible();
							break;
					}
				}
				
				break;
			// caso particular que se da cuando el modo actual es Agregando Constructo
			case InterfazModo.AgregandoConstructo:
				// Each placement gets a fresh Guid here, which identifies the item on the canvas
				// and in the tree.
				AgregarConstructoEventArgs evtconstructo = new AgregarConstructoEventArgs( (int)args.Event.X , (int)args.Event.Y);
  				// agregar identificador en caso que ser utilice el modelo
				evtconstructo.Id = Guid.NewGuid();
				// inserto constructo en el lienzo
				lienzowidget1.AgregarConstructo( conEscogido , evtconstructo );
				
				// Only one item is placed per palette click. The mode then returns to standby.
				actualModo = InterfazModo.Standby;
				
				vw.RefrescarVisualizador();
				
				break;
			
			// abajo vienen los casos para crear una jerarquía
			case InterfazModo.SeleccionandoJerarquiaOrigen:
				// iniciar parametros de asociacion
				_origen = Guid.Empty;
				_origentipo = ConstructoGrafico.Null;
				_destino = Guid.Empty;
				_destinotipo = ConstructoGrafico.Null;
				
				id = lienzowidget1.BuscarConstructoPorCoordenadas((int)args.Event.X , (int)args.Event.Y);
				
				// A click on empty canvas cancels the hierarchy.
				if( id == Guid.Empty )
				{
					actualModo = InterfazModo.Standby;
				}
				else
				{
					_origen = id;
					_origentipo = lienzowidget1.GetTipoConstructoPorId(id);
					actualModo = InterfazModo.SeleccionandoJerarquiaDestino1;
				}

				break;
				
			case InterfazModo.SeleccionandoJerarquiaDestino1:
				id = lienzowidget1.BuscarConstructoPorCoordenadas((int)args.Event.X , (int)args.Event.Y);
				if( id == Guid.Empty )
				{
					// A miss on the first destination returns to hierarchy origin selection, so
					// the user can start the hierarchy again.
					actualModo = InterfazModo.SeleccionandoJerarquiaOrigen;
				} 
				else 
				{
					_destino = id;
					
					_origentipo = lienzowidget1.GetTipoConstructoPorId(_origen);
					_destinotipo = lienzowidget1.GetTipoConstructoPorId(_destino);
				
					if( _origen == Guid.Empty )
					{
						actualModo = InterfazModo.Standby;
					}
					
					// caso de alerta: el destino es una asociacion o una jerarquia
					else if ( _destinotipo == ConstructoGrafico.Asociacion || _destinotipo == ConstructoGrafico.Jerarquia )
					{
						actualModo = InterfazModo.Standby;
					}
					
					// caso de alerta: el origen es el mismo que el destino
					else if( _destino == _origen )
					{
						actualModo = InterfazModo.Standby;
					}
					
					// caso feliz
					else
					{					
						//cambiar lienzo
						if( accion_jerarquia == Presentador.AccionJerarquia.JerarquiaExclusividad)
							actualModo = InterfazModo.SeleccionandoJerarquiaDestino2;
						else if( accion_jerarquia == Presentador.AccionJerarquia.JerarquiaHijoPadre)
						{
							lienzowidget1.JerarquizarConstructosHijoPadre(_origen, _destino);
							// refrescar en el arbol
							vw.RefrescarVisualizador();
							actualModo = InterfazModo.Standby;
						}
						else if( accion_jerarquia == Presentador.AccionJerarquia.JerarquiaDistribucion)
						{
							lienzowidget1.JerarquizarConstructosDistribucion(_origen, _destino);
							// refrescar en el arbol
							vw.RefrescarVisualizador();	
							actualModo = InterfazModo.Standby;
						}			
						else if( accion_jerarquia == Presentador.AccionJerarquia.Exclusivo )
						{
							// refrescar vista
							vw.RefrescarVisualizador();							
							actualModo = InterfazModo.Standby;
						}
					}
				}				
				break;
			case InterfazModo.SeleccionandoJerarquiaDestino2:
				
				id = lienzowidget1.BuscarConstructoPorCoordenadas((int)args.Event.X , (int)args.Event.Y);
				
				if( id == Guid.Empty )
				{
					actualModo = InterfazModo.Standby;
				} 
				else 
				{
					// Destination 2 gets no type or self-link checks, unlike destination 1.
					_destino2 = id;
					
					// The origin and both destinations are passed together to start the
					// exclusivity relation.
					lienzowidget1.JerarquizarConstructosIniciarExclusividad(_origen, _destino, _destino2);
					// refrescar en el arbol
					vw.RefrescarVisualizador();		
					actualModo = InterfazModo.Standby;
				}				
				break;				
			default:
				
				break;
		}//FIN del switch de estado de la interfaz
		
		// Actualizar la barra de estado
		ActualizarEstadoInterfaz( statusbar2 );
	}
	
	protected void ActualizarEstadoInterfaz( Statusbar barra )
	{
		string msg;
		switch( actualModo )
		{
			case InterfazModo.SeleccionandoOrigen:
				msg = "Seleccione el Origen de la " + conEscogido.ToString();
				this.GdkWindow.Cursor = new Gdk.Cursor(Gdk.CursorType.Pencil);
				break;
			// This state sets no cursor, so the pencil cursor from origin selection stays in
			// place.
			case InterfazModo.SeleccionandoDestino:
				msg = "Seleccione el Destino de la " + conEscogido.ToString();
				break;
			case InterfazModo.AgregandoConstructo:
				msg = "Agregando Constructo Gráfico: " + conEscogido.ToString();
				this.GdkWindow.Cursor = new Gdk.Cursor(Gdk.CursorType.Crosshair);
				break;
			case InterfazModo.Standby:
				msg = "Esperando comandos.";
				this.GdkWindow.Cursor = new Gdk.Cursor(Gdk.CursorType.Arrow);
				break;
			case InterfazModo.SeleccionandoJerarquiaOrigen:
				msg = "Seleccione Origen de la Jerarquía";
				this.GdkWindow.Cursor = new Gdk.Cursor(Gdk.CursorType.Pencil);
				break;
			case InterfazModo.SeleccionandoJerarquiaDestino1:
				msg = "Seleccione Destino de la Jerarquía";
				this.GdkWindow.Cursor = new Gdk.Cursor(Gdk.CursorType.Pencil);
				break;
			case InterfazModo.SeleccionandoJerarquiaDestino2:
				msg = "Seleccione Segundo Destino de la Jerarquía";
				this.GdkWindow.Cursor = new Gdk.Cursor(Gdk.CursorType.Pencil);
				break;
			default: // caso no contemplado
				msg = "Ningun modo reconocido.";
				break;
		}
		// Every message is pushed on context 0 and none are popped, so the stack grows. The bar
		// shows the latest message.
		barra.Push(0/*contexto*/, msg);
	}

	/// <summary>
	/// Regenerates the XML from the presenter and shows it in a separate 600x800 read-only-looking
	/// text window. Each call opens a new window.
	/// </summary>
	protected virtual void OnObtenerXMLActionActivated (object sender, System.EventArgs e)
	{
		ObtenerModeloEnXml();
		statusbar2.Push(0, "Modelo en XML generado.");
		
		Gtk.Window textowindow = new Gtk.Window("Texto XML");
		textowindow.WindowPosition = WindowPosition.Center;
		TextBuffer tb = new TextBuffer(null);
		tb.Text = _doc;
		textowindow.Add(new TextView(tb));
		textowindow.SetSizeRequest(600, 800);
		textowindow.ShowAll();
	}

	// Guarda el modelo en XML y graba el area de dibujo del lienzo
	protected virtual void OnGuardarActionActivated (object sender, System.EventArgs e)
	{
		StreamWriter wr;
		// A name that still contains "SinTitulo" counts as unsaved, even if a file was written
		// under that name.
		if( !archivo_guardado || nombrearchivo.Contains("SinTitulo") )
		{
			// Dialogo de guardado
			var guardarDialog = new Gtk.FileChooserDialog(
				"Guardar modelo como...",
				this,
				FileChooserAction.Save,
				"Cancelar", ResponseType.Cancel,
				"Guardar",  ResponseType.Accept);
			
			guardarDialog.CurrentName = "SinTitulo.mxml";
			
			// Filtros para guardado
			Gtk.FileFilter filter1 = new Gtk.FileFilter();
			filter1.Name = "Modelo/esquema multidimensional en XML (.mxml)";
			filter1.AddPattern("*.mxml");
			filter1.AddMimeType("text/xml");
			guardarDialog.AddFilter(filter1);
			
			Gtk.FileFilter filter2 = new Gtk.FileFilter();
			filter2.Name = "Archivo XML";
			filter2.AddMimeType("text/xml");
			filter2.AddPattern("*.xml");
			guardarDialog.AddFilter(filter2);
			
			int respuesta = guardarDialog.Run();
			if(respuesta == (int)ResponseType.Accept)
			{
				wr = File.CreateText(guardarDialog.Filename);
		
				// The XML is generated only after the file has been created. Cancelling the dialog
				// leaves the file, its picture and the title unchanged.
				_doc = vslPresentador.OnObtenerModeloEnXml();
				wr.Write(_doc);
				wr.Flush();
				wr.Dispose();
				
				nombrearchivo = guardarDialog.Filename;
				archivo_guardado = true;
				RefrescarTitulo();
			}
			
			guardarDialog.Destroy();
			if(respuesta != (int)ResponseType.Accept)
				return;
		}
		else {
			// Overwrites the current file without asking.
			wr = File.CreateText(nombrearchivo);
		
			_doc = vslPresentador.OnObtenerModeloEnXml();
			wr.Write(_doc);
			wr.Flush();
			wr.Dispose();
		}
		
		// grabar el lienzo
		this.lienzowidget1.GrabarAreaDibujo(nombrearchivo);
	}
	
	// Abrir un archivo XML que contenga la firma de un modelo multidimensional
	protected virtual void OnAbrirActionActivated (object sender, System.EventArgs e)
	{
		StreamReader rd;
		
		var openDialog = new Gtk.FileChooserDialog(
				"Abrir modelo",
				this,
				FileChooserAction.Open,
				"Cancelar", ResponseType.Cancel,
				"Abrir",  ResponseType.Accept);
			
		// Filtros para apertura
		Gtk.FileFilter filter1 = new Gtk.FileFilter();
		filter1.Name = "Modelo/esquema multidimensional en XML (.mxml)";
		filter1.AddPattern("*.mxml");
		filter1.AddMimeType("text/xml");
		openDialog.AddFilter(filter1);
		
		Gtk.FileFilter filter2 = new Gtk.FileFilter();
		filter2.Name = "Archivo XML";
		filter2.AddMimeType("text/xml");
		filter2.AddPattern("*.xml");
		openDialog.AddFilter(filter2);
		
		if(openDialog.Run() == (int)ResponseType.Accept)
		{
			// Nothing happens if the file is missing or the dialog is cancelled.
			if( File.Exists(openDialog.Filename) )
			{
				rd = File.OpenText(openDialog.Filename);
				string test_xml = rd.ReadToEnd();
				rd.Dispose();
				
				// The content counts as a model when it contains both Modelo tags. This is a
				// substring check, not an XML parse.
				if( test_xml.Contains("<Modelo>") && test_xml.Contains("</Modelo>") )
				{
					_doc = test_xml;
					
					// pasarle a presentador la cadena que contiene el xml
					vslPresentador.OnObtenerModeloDesdeXml(_doc);
					
					// poner bandera de archivo guardado
					archivo_guardado = true;
					nombrearchivo = openDialog.Filename;
					
					// refrescar titulo
					RefrescarTitulo();
					
					// actualizar visualizador lienzo
					lienzowidget1.ActualizarDesdeModelo();
					lienzowidget1.RefrescarAreaVisible();
				}
			}
		}
	
		// liberar recurso del dialogo
		openDialog.Destroy();
	}
	
	protected virtual void OnGuardarComoActionActivated (object sender, System.EventArgs e)
	{
		StreamWriter wr;
		
		var guardarDialog = new Gtk.FileChooserDialog(
			"Guardar modelo como...",
			this,
			FileChooserAction.Save,
			"Cancelar", ResponseType.Cancel,
			"Guardar",  ResponseType.Accept);
			
		guardarDialog.CurrentName = "SinTitulo.mxml";
		
		Gtk.FileFilter filter1 = new Gtk.FileFilter();
		filter1.Name = "Modelo/esquema multidimensional en XML (.mxml)";
		filter1.AddPattern("*.mxml");
		filter1.AddMimeType("text/xml");
		guardarDialog.AddFilter(filter1);
		
		Gtk.FileFilter filter2 = new Gtk.FileFilter();
		filter2.Name = "Archivo XML";
		filter2.AddMimeType("text/xml");
		filter2.AddPattern("*.xml");
		guardarDialog.AddFilter(filter2);
		
		if(guardarDialog.Run() == (int)ResponseType.Accept)
		{
			wr = File.CreateText(guardarDialog.Filename);
	
			_doc = vslPresentador.OnObtenerModeloEnXml();
			wr.Write(_doc);
			wr.Flush();
			wr.Dispose();
			
			nombrearchivo = guardarDialog.Filename;
			archivo_guardado = true;
			RefrescarTitulo();
		}
		
		guardarDialog.Destroy();
	}
	
	/// <summary>
	/// Refreshes _doc from the presenter without showing or saving it.
	/// </summary>
	public void ObtenerModeloEnXml()
	{
		_doc = vslPresentador.OnObtenerModeloEnXml();
	}

}
