using System;
using System.Collections.Generic;
using Presentador;
using Gtk;
using Cairo;
using Gdk;
using InterfazEscritorio.Dibujo;
using Mono.Unix;
namespace InterfazEscritorio
{
[System.ComponentModel.ToolboxItem(true)]
	public class LienzoWidget : Gtk.Bin, IVistaLienzo
	{
		List<ConstructoDibujo> _dibujos; 
		IPresentadorLienzo lnzPresentador;
		
		//Para la gestión del contador
		//En él se irán guardando el nº de orden en el que se han agregado los
		//dibujos en el lienzo, lo que justamente nos indicará su prioridad
		//a la hora de ser superpuestos 
		static int constructo_contador = 0;
		
		int _ancho;
		int _alto;
		protected static bool _debug_msg = false;
		/// <summary>
		/// Index into _dibujos of the selected drawing, or -1 when none is selected. It is static;
		/// SeleccionarConstructoPorId sets it, and it is refreshed whenever _dibujos is cleared or
		/// loses a drawing, so it never points at the wrong entry or past the end.
		/// </summary>
		static int _dibujo_seleccionado = -1;
		
		Gtk.ScrolledWindow scrollVentana;
		Gtk.DrawingArea dgaLienzo;

		public LienzoWidget ()
		{
			Build ();
			lnzPresentador = new LienzoPresentador(this);
			_ancho = 300;
			_alto = 300;
			
			scrollVentana.HscrollbarPolicy = PolicyType.Automatic;
			scrollVentana.VscrollbarPolicy = PolicyType.Automatic;
			dgaLienzo.ExposeEvent += new Gtk.ExposeEventHandler (myExposeEvent);
			this.ButtonPressEvent += new Gtk.ButtonPressEventHandler (HandleHandleButtonPressEvent);
			
			_dibujos = new List<ConstructoDibujo>();
		
			// PointerMotionHintMask makes GTK send fewer motion events, which is why the motion
			// handler asks the window for the current pointer position instead of reading it from
			// the event.
			dgaLienzo.Events |= Gdk.EventMask.PointerMotionMask | Gdk.EventMask.PointerMotionHintMask | Gdk.EventMask.ButtonPressMask | Gdk.EventMask.LeaveNotifyMask;    
    		dgaLienzo.MotionNotifyEvent += new Gtk.MotionNotifyEventHandler(HandleHandleMotionNotifyEvent);
			
		}

		void HandleHandleMotionNotifyEvent (object o, Gtk.MotionNotifyEventArgs args)
		{
			int x, y;
			Gdk.ModifierType mod;
 
			/* Request the current pointer position (x and y) and mod-type,
 			* since the event only returns that information if the mouse
 			* actually moved, but not if eg. the cover of a mouse moved. */
			args.Event.Window.GetPointer(out x, out y, out mod);
 
			/* If a dibujo has been "selected" by the 
			 * programm, and the mouse moved while
			 * the primary (usually the left) mouse button is pressed.. */
			if (_dibujo_seleccionado != -1 && (mod & Gdk.ModifierType.Button1Mask)!=0) {
				
				//Si el dibujo es una asociación o jerarquía no se le aplica el
				//movimiento.
				string nombreTipoDibujo = _dibujos[_dibujo_seleccionado].GetType().ToString();
				// Links are matched by substrings of the runtime type name, so renaming a drawing
				// class that contains one of these words changes whether it can be dragged. Links
				// never move on their own; they follow the shapes they join.
				if(!nombreTipoDibujo.Contains("Asociacion") && !nombreTipoDibujo.Contains("HijoPadre")
						&& !nombreTipoDibujo.Contains("Exclusividad") && !nombreTipoDibujo.Contains("Distribucion")) {
					if (MouseMotionHelper.Fijado==false)
					{
						MouseMotionHelper.PuntoAgarreX = x;
						MouseMotionHelper.PuntoAgarreY = y;
						MouseMotionHelper.OrigenX = _dibujos[_dibujo_seleccionado].X;
						MouseMotionHelper.OrigenY = _dibujos[_dibujo_seleccionado].Y;
						MouseMotionHelper.IndiceDibujo = _dibujo_seleccionado;
						MouseMotionHelper.Fijado = true;
					}
					// Moves the shape to the pointer plus the grab offset kept in
					// MouseMotionHelper, so the point that was grabbed stays under the cursor
					// instead of the shape's corner jumping to it. The offset is fixed once per
					// drag, while Fijado is false, and is cleared again on the next button press.
					_dibujos[_dibujo_seleccionado].DesplazarHacia(x+MouseMotionHelper.VectorX,y+MouseMotionHelper.VectorY);
					
					//Si el dibujo fuera un constructo actualizamos las asociaciones y jerarquías implicadas
					Guid id = _dibujos[_dibujo_seleccionado].Id;
					// Every link attached to the moved shape has to recompute its end points in
					// the same step, or the lines would stay anchored where the shape used to be
					// until a reload.
					List<ConstructoDibujo> listaAsoc = GetAsociacionesInvolucradasPorId(id);
					foreach(AsociacionDibujo a in listaAsoc) {
						a.ActualizarPosiciones();
					}
					
					List<JerarquiaDibujo> listaJer = GetJerarquiasInvolucradasPorId(id);
					foreach(JerarquiaDibujo j in listaJer) {
						j.OrganizarDibujo();
					}
					
					//Comunicamos el cambio al presentador
					lnzPresentador.DesplazarConstructoHacia(_dibujos[_dibujo_seleccionado].Id, x+MouseMotionHelper.VectorX,y+MouseMotionHelper.VectorY);
					
				}
				RefrescarAreaVisible();
			}
			args.RetVal = true; 
		}
		
		void HandleHandleButtonPressEvent (object o, ButtonPressEventArgs args)
		{
			int scroll_x = (int)scrollVentana.Hadjustment.Value;
			int scroll_y = (int)scrollVentana.Vadjustment.Value;
			
			if(_debug_msg)Console.WriteLine("Mouse X:" + args.Event.X.ToString() + " Y:" + args.Event.Y.ToString()+ " HScroll: "+scroll_x.ToString() + " VScroll:"+scroll_y.ToString());
						
			// Each press starts a fresh drag: the grab point and origin are captured again on the
			// first motion event with button 1 held.
			MouseMotionHelper.Resetear();
			if(_debug_msg)Console.WriteLine("MouseMotionHelper.Resetear()");
		}

		/* NOTA: "o" es el DrawingArea donde se hace el expose.
		 * "args" contiene los parámetros propios del evento expose. */
		void myExposeEvent(object o, Gtk.ExposeEventArgs args)
		{
			DrawingArea area = (DrawingArea) o;

			/* Get context of canvas */
			Cairo.Context gc = CairoHelper.Create (area.GdkWindow);

			/* "Refrescar(...)" es un método que recorre la lista de los dibujos y
			 * llama a sus métodos de dibujado , pasándole el cairo
			 * context*/
			Refrescar (gc);

			/* Liberamos los recursos pedido por el cairo context (de la forma estándar) */
			gc.Target.Dispose ();
			gc.Dispose ();
			if(_debug_msg)Console.WriteLine("dgaLienzo.Allocation : Height=" + dgaLienzo.Allocation.Height +" Width=" + dgaLienzo.Allocation.Width);

			}
		
		/* "Refrescar"recibe por parámetro el cairo context del estamos dibujando. Este
		 * método lo llama sólo el myExposeEvent.
		 * Su propósito es el de recorrer todos los dibujos y llamar a sus métodos
		 * de dibujos, pasándoles el cairo context*/
		void Refrescar(Cairo.Context gc) {
			
			// The size request is reapplied on every expose so that growth recorded in _ancho and
			// _alto reaches the scroll window.
			dgaLienzo.SetSizeRequest (_ancho, _alto);
			if(_debug_msg)Console.WriteLine("dgaLienzo.SetSizeRequest(" + _ancho + "," +_alto + ");");
			
			foreach (ConstructoDibujo con in _dibujos) {
				con.Dibujar (gc);
			}
		}
		
		
		public void ActualizarDesdeModelo() {
			_dibujos.Clear();
			_dibujo_seleccionado = -1;
			// Restarting at zero while the list is cleared keeps priorities matching the reload
			// order; the presenter then calls the Recuperar methods, which add drawings back in
			// that order.
			constructo_contador = 0;
			lnzPresentador.OnActualizarVistaDesdeModelo();
		}
		
		/* El método "iniciarAreaDibujo" configura el area de dibujo
		 * (establece el color de fondo, etc.) */
		protected void iniciarAreaDibujo(Gtk.DrawingArea daLienzo) {
				Gdk.Window dgaWindow = daLienzo.GdkWindow;
				Gtk.Style dgaStyle = daLienzo.Style;

				dgaWindow.Background = new Gdk.Color (255, 255, 255);

				Gdk.GC gc = new Gdk.GC (dgaWindow);

				gc.RgbFgColor = new Gdk.Color (0, 0, 0);

				gc.RgbBgColor = new Gdk.Color (255, 255, 255);

				dgaStyle.SetBaseGC (StateType.Normal, gc);
		}
		
		public void GrabarAreaDibujo(string filename) {
		   	dgaLienzo.QueueDrawArea(0,0,dgaLienzo.WidthRequest, dgaLienzo.HeightRequest);
   			 	
	        // The capture covers the allocated area of the drawing area. QueueDrawArea only
	        // schedules a redraw, so the redraw is run here before the pixels are read; otherwise
	        // they are whatever the window holds, such as the background left by the save dialog.
	        dgaLienzo.GdkWindow.ProcessUpdates(true);
	        Gdk.Image image = dgaLienzo.GdkWindow.GetImage(0,0,dgaLienzo.Allocation.Width, dgaLienzo.Allocation.Height);
	        
			Pixbuf nuevaImagen = new Pixbuf (Colorspace.Rgb, false, 8, image.Width, image.Height);
	     	nuevaImagen.GetFromDrawable(dgaLienzo.GdkWindow, base.GdkWindow.Colormap, 0,0,0,0, image.Width, image.Height);
			// The extension is always appended, so the name passed in should not already end in
			// .png.
			nuevaImagen.Save (filename + ".png", "png");
			
			
		}
		
		
		/* Comprueba el scroll y refresca el area visible del área de dibujo.*/
		public void RefrescarAreaVisible() {
			int srcl_x = (int)scrollVentana.Hadjustment.Value;
			int srcl_y = (int)scrollVentana.Vadjustment.Value;
			// The area to redraw starts at the scroll offset and spans the allocation size.
			dgaLienzo.QueueDrawArea (srcl_x, srcl_y, dgaLienzo.Allocation.Width , dgaLienzo.Allocation.Height);
		}
		
		/* Transforma las coordenadas de click de ratón que están establecidas sobre
		 * el widget LienzoWidget a coordenadas reales, sobre el área de dibujo,
		 * teniendo en cuenta el desplazamiento (scroll) en los ejes X e Y.
		 */
		protected void TransformarACoordenadasLienzo(int mouse_x, int mouse_y, out int x_lienzo, out int y_lienzo) {
				int scroll_x = (int)scrollVentana.Hadjustment.Value;
				int scroll_y = (int)scrollVentana.Vadjustment.Value;
			// Scroll offsets are added so widget coordinates map to canvas coordinates. For
			// example, a click at (40,10) with a horizontal scroll of 200 lands at (240,10).
			x_lienzo = mouse_x + scroll_x;
			y_lienzo = mouse_y + scroll_y;
		}
		
		public ConstructoDibujo GetDibujoPorId(Guid identificador){
			foreach (ConstructoDibujo con in _dibujos) {
				if(con.Id.Equals(identificador)) return con;
			}
			// Null when the id is not on the canvas; callers that build links use the result
			// without checking it.
			return null;
		}
		
		public void AgregarConstructo(Presentador.ConstructoGrafico con, AgregarConstructoEventArgs args)
	{
			// The counter is raised before the presenter is told and before the drawing is built,
			// so the new shape takes the highest priority.
			constructo_contador++; //Incrementamos el contador de objetos
			
			//Comunicamos al presentador la creación del constructo
			lnzPresentador.OnAgregarConstructo(con, args);
			
			//Obtenemos la posición
			int x = args.XPos;
			int y = args.YPos;
			
			ConstructoDibujo cons_draw;
			//Instanciamos el constructo según el tipo
			switch (con) {
			
			case ConstructoGrafico.Hecho:
					HechoDibujo hecho = new HechoDibujo(args.Id);
					cons_draw = hecho;

				cons_draw.DesplazarEnXY(x,y);
				hecho.SetNombre ("Nuevo Hecho");
				hecho.Prioridad=constructo_contador;
				break;
				
			case ConstructoGrafico.Dimension:
				
				DimensionDibujo dimension = new DimensionDibujo(args.Id);
				cons_draw = dimension;
				cons_draw.DesplazarEnXY(x,y);
				dimension.SetNombre ("Nueva Dimensión");
				dimension.Prioridad=constructo_contador;
				break;
				
			case ConstructoGrafico.Etiqueta:
				
				EtiquetaDibujo etiqueta = new EtiquetaDibujo(args.Id);
				cons_draw = etiqueta;
				etiqueta.DesplazarEnXY(x,y);
				etiqueta.SetAnotacion ("Nueva Etiqueta");
				etiqueta.Prioridad=constructo_contador;
				break;
				
			// Unknown kinds are drawn as a fact.
			default:
				HechoDibujo hecho_default = new HechoDibujo(args.Id);
				cons_draw = hecho_default;
				cons_draw.DesplazarEnXY(x,y);
				hecho_default.SetNombre ("Nuevo Hecho");
				hecho_default.Prioridad=constructo_contador;
				break;
				
			}
			
			cons_draw.ActualizarDibujo();
			/* Necesitamos que el LienzoWidget conozca las coordenadas puntuales 
			 * de los constructos puestos en el área de dibujo, ya que esto 
			 * determinará el tamaño propio del propio LienzoWidget.
			 * Sólo necesitamos comprobar si la coordenada suma + el ancho del 
			 * constructo supera al Lienzo actualmente, procediendo en su caso a
			 * hacer el reajuste.
			 */
			if(x + cons_draw.Ancho > _ancho) _ancho = x + cons_draw.Ancho + 10;
			if(y + cons_draw.Alto > _alto) _alto = y + cons_draw.Alto + 10;
			
			_dibujos.Add (cons_draw);
			
			RefrescarAreaVisible();
			 
	}
	
	/*
	 * Comprueba todos los dibujos y prioridades de constructo del Lienzo
	 * buscando el valor de máxima prioridad con una coordenada correspondencia
	 * con el punto recibido por parámetro.
	 */
	public Guid BuscarConstructoPorCoordenadas(int x, int y) {
			
			List<Guid> coincidencias = new List<Guid>();
			List<int>prioridades_dibujos = new List<int>();
			
			//Primero realizamos una búsqueda sobre aquellos constructos
			//con valores de coordenadas correspondiente al punto
			foreach (ConstructoDibujo dibujo in _dibujos) {
				if(dibujo.MouseEnAreaActiva(x, y)){
					coincidencias.Add(dibujo.Id);
					prioridades_dibujos.Add(dibujo.Prioridad);
				}
			}
			
			if(coincidencias.Count==0) return Guid.Empty;
			else {
				//Ahora buscamos aquel constructo con prioridad de dibujado máximo
				int val_max = prioridades_dibujos[0];
				int indice = 0;
				for(int i=0;i<coincidencias.Count;i++)
				{
					if(prioridades_dibujos[i] > val_max){
						val_max=prioridades_dibujos[i];
						indice=i;
					}
				}
				return coincidencias[indice];
			}
			
		
		
	}
	
	/*
	 * Marca como seleccionado en el LienzoWidget el constructo correspondiente
	 * a la id pasado por parámetro. Devuelve además el tipo de constructo
	 * que se ha seleccionado.
	 */
	public ConstructoGrafico SeleccionarConstructoPorId(Guid identificador) {
			
			int i = -1;
			ConstructoGrafico tipo_cons=ConstructoGrafico.Ninguno;
			
			foreach (ConstructoDibujo dibujo in _dibujos) {
				i++;
				if (dibujo.Id.Equals(identificador)) {
					dibujo.Seleccionado = true;
					tipo_cons = dibujo.Tipo;
					_dibujo_seleccionado = i;
				} else {
					dibujo.Seleccionado = false;
				}
			}
			// An empty id deselects everything; in that case the loop has already cleared
			// Seleccionado on every drawing.
			if(identificador.Equals(Guid.Empty)) _dibujo_seleccionado=-1;
			RefrescarAreaVisible();
			return tipo_cons;
	}
	
	/*
	 * Devuelve el tipo de constructo (Hecho/Dimensión/Etiqueta) de un constructo
	 * existente en el lienzo.
	 */
	public ConstructoGrafico GetTipoConstructoPorId(Guid identificador) {
		ConstructoGrafico tipo_cons = ConstructoGrafico.Ninguno;
		foreach (ConstructoDibujo dibujo in _dibujos) {
				if (dibujo.Id.Equals(identificador)) {
					tipo_cons = dibujo.Tipo;
				}
			}
		return tipo_cons;
	}
	
	/*
	 * Calcula las posiciones currentes de inicio y final de una asociación entre
	 * los constructos pasados por el método. 
	 */
			
	void SugerirPosicionamientos(int origen_x, int origen_y, int destino_x, int destino_y, out Posicionamiento pos_origen, out Posicionamiento pos_destino) {
		//Primero calculamos tanto los cocientes de los vectores de los ejes x e y. 
		//Luego planteamos máximos y llegamos a un resultado aproximado según el
		//grado ortogonal de los ejes respecto a los puntos de entrada y salida.
		
		//Ej: supongamos un dibujo a otro, donde el destino respecto al origen está
		//muy abajo y muy a la derecha, pero el vector del eje X es mayor. Como hay mayor
		//proximidad horizontal que vertical realizamos la conexión mediante "W" y "E",
		//ya que son los extremos por los que tiene más sentido respecto a la situación
		//de los dibujos en el eje X.
		
		int diff_x = destino_x - origen_x;
		int diff_y = destino_y - origen_y;
	
		if(Math.Abs(diff_x) >= Math.Abs(diff_y))
		{
			//El destino está más en la "horizontal" respecto al origen que en la "vertical"
			// Luego la asociación se realizará por los extremos Oeste-Este
			if(Math.Sign(diff_x)== -1){
				//El destino está a la izquierda
				pos_origen = Posicionamiento.W;
				pos_destino = Posicionamiento.E;
			}else {
				//El dsetino está a la derecha
				pos_origen = Posicionamiento.E;
				pos_destino = Posicionamiento.W;
			}
		
		} else {
			//El destino está más "vertical" que "horizontal" respecto al origen
			//La asociación se hará por los extremos Norte-Sur
			if(Math.Sign(diff_y)== -1){
				//El destino está por encima del origen
				pos_origen = Posicionamiento.N;
				pos_destino = Posicionamiento.S;
			}
			else{
				//El destino está por debajo del origen
				pos_origen = Posicionamiento.S;
				pos_destino = Posicionamiento.N;			
			}
		}
		
	}
	
	/*
	 * Realiza una nueva asociación entre dos constructos, respectivamente con sus
	 * id como origen y destino en los parámetros.
	 */
	public void AsociarConstructos(Guid id_origen, Guid id_destino)
	{
		/* 
		 * Para la visualización de la asociación en el lienzo debemos primero
		 * revisar la posición actual de los 2 constructos afectados.
		 * Estableceremos si la asociación se inicia derivada del costado norte, 
		 sur, este u oeste del constructo origen (y se reflejará en destino en consecuencia)
		 */
		
		AsociacionDibujo asoc_dibujo = new AsociacionDibujo();
		AgregarAsociacionEventArgs args = new AgregarAsociacionEventArgs();
			
		ConstructoDibujo dibujo_origen = GetDibujoPorId(id_origen);
		ConstructoDibujo dibujo_destino = GetDibujoPorId(id_destino);
		
		//Asignamos origen y último destino de la asociación
		asoc_dibujo.OrigenDibujo = dibujo_origen;
		asoc_dibujo.DestinosDibujos.Add(dibujo_destino);
		
		args.OrigenId = id_origen;
		args.DestinosIds.Add(id_destino);
		args.Id = asoc_dibujo.Id;
		
		//Calculamos los puntos (Norte, Sur, Este u Oeste)que respectivamente
		//conectarán como origen y destino de la asociación.
		Posicionamiento pos_origen;
		Posicionamiento pos_destino;
		// Sides are chosen from the two shapes' X and Y positions, not their centres, so shapes of
		// different sizes can get a side that only roughly fits.
		SugerirPosicionamientos(dibujo_origen.X, dibujo_origen.Y, dibujo_destino.X, dibujo_destino.Y, out pos_origen, out pos_destino);
		
		asoc_dibujo.OrigenPos = pos_origen;
		args.PosicionOrigen = pos_origen;
		asoc_dibujo.DestinosPos.Add(pos_destino);
		args.PosicionesDestinos.Add(pos_destino);
		
		// The counter is bumped before Prioridad is set, so the new link is drawn above everything
		// added so far.
		constructo_contador++;
		asoc_dibujo.Prioridad = constructo_contador;
		asoc_dibujo.Tipo = ConstructoGrafico.Asociacion;
		asoc_dibujo.ActualizarPosiciones();
			
		int pun_centro_x;
		int pun_centro_y;
		// The centre point is computed after ActualizarPosiciones, because it depends on the end
		// points that call sets.
		asoc_dibujo.ObtenerPuntoCentroide (out pun_centro_x, out pun_centro_y);
		args.PuntoCentroX = pun_centro_x;
		args.PuntoCentroY = pun_centro_y;
		
		//Registramos la asociación en el modelo
		lnzPresentador.OnAsociarConstructos (asoc_dibujo.Id, args);
		
		//Y la agregamos a la lista del lienzo
		_dibujos.Add(asoc_dibujo);
		
		RefrescarAreaVisible();
	}

	public void JerarquizarConstructosHijoPadre(Guid id_origen, Guid id_destino) {
		//Construimos los objetos necesarios
		JHijoPadreDibujo jer_dibujo = new JHijoPadreDibujo ();
		AgregarJerarquiaEventArgs args = new AgregarJerarquiaEventArgs ();
		
		//Extraemos los dibujos involucrados
		ConstructoDibujo dibujo_origen = GetDibujoPorId (id_origen);
		ConstructoDibujo dibujo_destino = GetDibujoPorId (id_destino);
		
		//Asignamos los dibujos involucrados
		jer_dibujo.OrigenDibujo = dibujo_origen;
		jer_dibujo.DestinoDibujo = dibujo_destino;
		
		//Calculamos los puntos (Norte, Sur, Este u Oeste)que respectivamente
		//conectarán como origen y destino de la jerarquía.
		Posicionamiento pos_origen;
		Posicionamiento pos_destino;
		SugerirPosicionamientos (dibujo_origen.X, dibujo_origen.Y, dibujo_destino.X, dibujo_destino.Y, out pos_origen, out pos_destino);
		jer_dibujo.Direccion = pos_origen;
		
		//Caculamos la prioridad y declaramos el tipo
		constructo_contador++;
		jer_dibujo.Prioridad = constructo_contador;
		jer_dibujo.Tipo = ConstructoGrafico.Jerarquia;
		
		//Terminamos de construir el objeto jerarquía
		jer_dibujo.OrganizarDibujo();
		
		//Establecemos los propios objetos del modelo que establecen la 
		//jerarquía (depende de cada tipo de jerarquía)
		args.Criterios.Add("Criterio");
		args.SetCardinalidadOrigen (ValorMultiplicidad.Muchos);
		args.AgregarCardinalidadDestino (ValorMultiplicidad.Uno);
		// The drawing shows the cardinality that the model keeps, as it does when reloaded.
		jer_dibujo.CardinalidadOrigen = args.CardinalidadOrigen;
		jer_dibujo.OrganizarDibujo();
		
		args.PosicionOrigen=jer_dibujo.Direccion;
		// The destination side is always the opposite of the origin side, as the presenter reports
		// it, rather than the second value from SugerirPosicionamientos.
		args.PosicionesDestinos.Add(lnzPresentador.GetDireccionContraria(jer_dibujo.Direccion));
		args.OrigenId = id_origen;
		args.DestinosIds.Add(id_destino);
		args.Id = jer_dibujo.Id;
		
		//Si todo ha ido bien registramos la jerarquía en el modelo
		lnzPresentador.OnJerarquizarHijoPadre(args);

		//Y la agregamos a la lista del lienzo
		_dibujos.Add(jer_dibujo);
		RefrescarAreaVisible();
	}
	
	public void JerarquizarConstructosDistribucion(Guid id_origen, Guid id_destino) {
		//Construimos los objetos necesarios
		JDistribucionDibujo jer_dibujo = new JDistribucionDibujo ();
		AgregarJerarquiaEventArgs args = new AgregarJerarquiaEventArgs ();
		
		//Extraemos los dibujos involucrados
		ConstructoDibujo dibujo_origen = GetDibujoPorId (id_origen);
		ConstructoDibujo dibujo_destino = GetDibujoPorId (id_destino);
		
		//Asignamos los dibujos involucrados
		jer_dibujo.OrigenDibujo = dibujo_origen;
		jer_dibujo.DestinoDibujo = dibujo_destino;
		
		//Calculamos los puntos (Norte, Sur, Este u Oeste)que respectivamente
		//conectarán como origen y destino de la jerarquía.
		Posicionamiento pos_origen;
		Posicionamiento pos_destino;
		SugerirPosicionamientos (dibujo_origen.X, dibujo_origen.Y, dibujo_destino.X, dibujo_destino.Y, out pos_origen, out pos_destino);
		jer_dibujo.Direccion = pos_origen;
		
		//Caculamos la prioridad y declaramos el tipo
		constructo_contador++;
		jer_dibujo.Prioridad = constructo_contador;
		jer_dibujo.Tipo = ConstructoGrafico.Jerarquia;
		
		//Terminamos de construir el objeto jerarquía
		jer_dibujo.OrganizarDibujo();
		
		//Establecemos los propios objetos del modelo que establecen la 
		//jerarquía (depende de cada tipo de jerarquía)
		args.Criterios.Add("Criterio");
		args.SetCardinalidadOrigen (ValorMultiplicidad.SoloUno);
		args.AgregarCardinalidadDestino (ValorMultiplicidad.SoloUno);
		jer_dibujo.CardinalidadOrigen = args.CardinalidadOrigen;
		jer_dibujo.CardinalidadDestino = args.CardinalidadesDestinos[0];
		jer_dibujo.OrganizarDibujo();
		
		args.PosicionOrigen=jer_dibujo.Direccion;
		args.PosicionesDestinos.Add(lnzPresentador.GetDireccionContraria(jer_dibujo.Direccion));
		args.OrigenId = id_origen;
		args.DestinosIds.Add(id_destino);
		args.Id = jer_dibujo.Id;
		
		//Si todo ha ido bien registramos la jerarquía en el modelo
		lnzPresentador.OnJerarquizarDistribucion(args);

		//Y la agregamos a la lista del lienzo
		_dibujos.Add(jer_dibujo);
		RefrescarAreaVisible();
	}

	public void JerarquizarConstructosIniciarExclusividad(Guid id_origen, Guid id_destino1, Guid id_destino2) {
		//Construimos los objetos necesarios
		JInicioExclusividadDibujo jer_dibujo = new JInicioExclusividadDibujo ();
		AgregarJerarquiaEventArgs args = new AgregarJerarquiaEventArgs ();
		
		//Extraemos los dibujos involucrados
		ConstructoDibujo dibujo_origen = GetDibujoPorId (id_origen);
		ConstructoDibujo dibujo_destino1 = GetDibujoPorId (id_destino1);
		ConstructoDibujo dibujo_destino2 = GetDibujoPorId (id_destino2);
		
		//Asignamos los dibujos involucrados
		jer_dibujo.OrigenDibujo = dibujo_origen;
		jer_dibujo.Destino1Dibujo = dibujo_destino1;
		jer_dibujo.Destino2Dibujo = dibujo_destino2;
		
		//Calculamos los puntos (Norte, Sur, Este u Oeste)que respectivamente
		//conectarán como origen y destino de la jerarquía.
		Posicionamiento pos_origen;
		Posicionamiento pos_destino;
		// Only the first destination's position is used to choose the side; both destinations get
		// the same opposite side.
		SugerirPosicionamientos (dibujo_origen.X, dibujo_origen.Y, dibujo_destino1.X, dibujo_destino1.Y, out pos_origen, out pos_destino);
		jer_dibujo.Direccion = pos_origen;
		
		//Caculamos la prioridad y declaramos el tipo
		constructo_contador++;
		jer_dibujo.Prioridad = constructo_contador;
		jer_dibujo.Tipo = ConstructoGrafico.Jerarquia;
		
		//Terminamos de construir el objeto jerarquía
		jer_dibujo.OrganizarDibujo();
		
		//Establecemos los propios objetos del modelo que establecen la 
		//jerarquía (depende de cada tipo de jerarquía)
		args.Criterios.Add("Criterio");
		args.SetCardinalidadOrigen (ValorMultiplicidad.Muchos);
		args.AgregarCardinalidadDestino (ValorMultiplicidad.SoloUno);
		args.AgregarCardinalidadDestino (ValorMultiplicidad.SoloUno);
		
		args.PosicionOrigen=jer_dibujo.Direccion;
		args.PosicionesDestinos.Add(lnzPresentador.GetDireccionContraria(jer_dibujo.Direccion));
		args.PosicionesDestinos.Add(lnzPresentador.GetDireccionContraria(jer_dibujo.Direccion));
		args.OrigenId = id_origen;
		args.DestinosIds.Add(id_destino1);
		args.DestinosIds.Add(id_destino2);
		args.Id = jer_dibujo.Id;
		
		//Si todo ha ido bien registramos la jerarquía en el modelo
		lnzPresentador.OnJerarquizarIniciarExclusividad(args);

		//Y la agregamos a la lista del lienzo
		_dibujos.Add(jer_dibujo);
		RefrescarAreaVisible();
	}
	
	/*
	 * Devuelve la lista de constructos con dibujos de asociación que tienen 
	 * relación con el id en cuestión. Puede ser que tengan como Origen o como
	 * Destino el mismo.
	 */
	public List<ConstructoDibujo> GetAsociacionesInvolucradasPorId(Guid identificador) {
		
		List<ConstructoDibujo> lista = new List<ConstructoDibujo>();
		
		foreach(ConstructoDibujo constr_dibujo in _dibujos) {
			//Si el dibujo es una asociacion
			if(constr_dibujo.GetType().ToString().Contains("Asociacion")) {
				//Miramos si el constructo está involucrado en la asociacion
				if((constr_dibujo as AsociacionDibujo).OrigenDibujo.Id.Equals(identificador)) {
					lista.Add(constr_dibujo);
				}
				else if((constr_dibujo as AsociacionDibujo).ExisteDestino(identificador)) {
					lista.Add(constr_dibujo);
				}
			}
		}
		
		return lista;
	}
	
	public List<JerarquiaDibujo> GetJerarquiasInvolucradasPorId(Guid identificador) {
		List<JerarquiaDibujo> lista = new List<JerarquiaDibujo>();
		
		foreach(ConstructoDibujo constr_dibujo in _dibujos) {
			if(constr_dibujo is JerarquiaDibujo) {
				//Vemos el tipo de jerarquía
				switch((constr_dibujo as JerarquiaDibujo).Accion) {
				case AccionJerarquia.HechoDimension:
					
					// The casts follow Accion, so each concrete jerarquía type must report the
					// matching AccionJerarquia value or the cast yields null.
					if((constr_dibujo as JHijoPadreDibujo).OrigenDibujo.Id.Equals(identificador)) {
						lista.Add((JerarquiaDibujo)constr_dibujo);
					}
					else if((constr_dibujo as JHijoPadreDibujo).DestinoDibujo.Id.Equals(identificador)) {
						lista.Add((JerarquiaDibujo)constr_dibujo);
					}
					break;
					
				case AccionJerarquia.ActualizarDistribuir:
					
					if((constr_dibujo as JDistribucionDibujo).OrigenDibujo.Id.Equals(identificador)) {
						lista.Add((JerarquiaDibujo)constr_dibujo);
					}
					else if((constr_dibujo as JDistribucionDibujo).DestinoDibujo.Id.Equals(identificador)) {
						lista.Add((JerarquiaDibujo)constr_dibujo);
					}
					break;
					
				case AccionJerarquia.Exclusividad:					

					if((constr_dibujo as JInicioExclusividadDibujo).OrigenDibujo.Id.Equals(identificador)) {
						lista.Add((JerarquiaDibujo)constr_dibujo);
					}
					else if((constr_dibujo as JInicioExclusividadDibujo).Destino1Dibujo.Id.Equals(identificador)) {
						lista.Add((JerarquiaDibujo)constr_dibujo);
					}
					else if((constr_dibujo as JInicioExclusividadDibujo).Destino2Dibujo.Id.Equals(identificador)) {
						lista.Add((JerarquiaDibujo)constr_dibujo);
					}

					break;
				}
			}
		}
		return lista;
	}
	
	
	/*
	 * Elimina el constructo con Id correspondiente directamente del Lienzo.
	 */
	public void BorrarConstructoPorId(Guid identificador)
	{		
		//Buscamos el dibujo con ese identificador
		ConstructoDibujo dibujo_borrar = null;
		foreach (ConstructoDibujo dibujo in _dibujos) {
				// With duplicate ids the last match is removed. The presenter is told to delete
				// even when the drawing was not found.
				if(dibujo.Id.Equals(identificador)) {
					dibujo_borrar = dibujo;
				}
		}
		
		//Si existe el dibujo lo eliminamos de la lista
		if(dibujo_borrar!=null) {
			_dibujos.Remove(dibujo_borrar);
			// The selected drawing may now sit one place earlier, or be the one removed.
			_dibujo_seleccionado = _dibujos.FindIndex(d => d.Seleccionado);
		}
		
		//Y por último, eliminamos asimismo el constructo en el presentador
		lnzPresentador.BorrarConstructoPorId(identificador);
		
		//Refrescamos el lienzo para terminar
		RefrescarAreaVisible();
	}
	
	/*
	 * Añade un nuevo constructo destino a partir de la id de una asociación
	 * ya existente.
	 */
	public void AgregarDestino(Guid id_asociacion, Guid id_destino) {
		//Obtenemos los dibujos involucrados
		ConstructoDibujo dibujo_asociacion = GetDibujoPorId(id_asociacion);
		ConstructoDibujo dibujo_destino = GetDibujoPorId(id_destino);
		
		// Only association drawings take extra destinations; for any other id this method does
		// nothing and the presenter is not told.
		if(dibujo_asociacion.GetType().ToString().Contains("AsociacionDibujo")) {
			//Inferimos la posición según la posición del Destino
			Posicionamiento pos_desde_origen;
			Posicionamiento pos_desde_destino;
			int pun_centro_x;
			int pun_centro_y;
			(dibujo_asociacion as AsociacionDibujo).ObtenerPuntoCentroide(out pun_centro_x, out pun_centro_y);
			// The side for a new destination is measured from the link's centre point, not from
			// its origin shape, so that the branch leaves the middle of the link.
			SugerirPosicionamientos(pun_centro_x, pun_centro_y, dibujo_destino.X, dibujo_destino.Y, out pos_desde_origen, out pos_desde_destino);
			
			//Agregamos la orientación de la salida del nuevo destino a
			//la asociación
			(dibujo_asociacion as AsociacionDibujo).AgregarDestino(dibujo_destino,pos_desde_destino);
			(dibujo_asociacion as AsociacionDibujo).ActualizarPosiciones();
			
			//Transmitimos el nuevo destino al presentador
			lnzPresentador.OnAgregarDestinoAsociacion(id_asociacion, id_destino, pos_desde_destino);
			RefrescarAreaVisible();
		}
	}


	/*
	 * Implementación de las recuperaciones de dibujos del modelo
	 */
	public void RecuperarHecho(Guid id, int x, int y, string nombre, List<string> medida_nombres, List<string> medida_tipos)
	{
		constructo_contador++;
		HechoDibujo hecho_d = new HechoDibujo(id);
		hecho_d.Prioridad = constructo_contador;
		hecho_d.DesplazarEnXY (x,y);
		hecho_d.SetNombre(nombre);
		Aditividad tipo_aditividad;
		// medida_tipos must be at least as long as medida_nombres; unknown type strings map to
		// NoDef.
		for(int i=0; i<medida_nombres.Count ; i++){
			switch(medida_tipos[i]) {
			case "Aditivo":
				tipo_aditividad = Aditividad.Aditivo;
				break;
			case "NoAditivo":
				tipo_aditividad = Aditividad.NoAditivo;
				break;
			case "SemiAditivo":
				tipo_aditividad = Aditividad.SemiAditivo;
				break;
			default:
				tipo_aditividad = Aditividad.NoDef;
				break;
			}
			hecho_d.AgregarMedida(medida_nombres[i], tipo_aditividad);
		}
		hecho_d.ActualizarDibujo();
		
		/* Necesitamos que el LienzoWidget conozca las coordenadas puntuales 
			 * de los constructos puestos en el área de dibujo, ya que esto 
			 * determinará el tamaño propio del propio LienzoWidget.
			 * Sólo necesitamos comprobar si la coordenada suma + el ancho del 
			 * constructo supera al Lienzo actualmente, procediendo en su caso a
			 * hacer el reajuste.
			 */
		if(hecho_d.X + hecho_d.Ancho > _ancho) _ancho = hecho_d.X + hecho_d.Ancho + 10;
			if(hecho_d.Y + hecho_d.Alto > _alto) _alto = hecho_d.Y + hecho_d.Alto + 10;
			
		_dibujos.Add(hecho_d);
	}
	
	public void RecuperarDimension(Guid id, int x, int y, string nombre, List<string> atributos)
	{
		constructo_contador++;
		DimensionDibujo dimension_d = new DimensionDibujo(id);
		dimension_d.Prioridad = constructo_contador;
		dimension_d.DesplazarEnXY (x,y);
		dimension_d.SetNombre(nombre);
		foreach(string attr in atributos) {
			dimension_d.AgregarAtributo(attr);
		}
		dimension_d.ActualizarDibujo();
		
		/* Necesitamos que el LienzoWidget conozca las coordenadas puntuales 
			 * de los constructos puestos en el área de dibujo, ya que esto 
			 * determinará el tamaño propio del propio LienzoWidget.
			 * Sólo necesitamos comprobar si la coordenada suma + el ancho del 
			 * constructo supera al Lienzo actualmente, procediendo en su caso a
			 * hacer el reajuste.
			 */
		if(dimension_d.X + dimension_d.Ancho > _ancho) _ancho = dimension_d.X + dimension_d.Ancho + 10;
			if(dimension_d.Y + dimension_d.Alto > _alto) _alto = dimension_d.Y + dimension_d.Alto + 10;
		
		_dibujos.Add(dimension_d);
	}
	
	public void RecuperarEtiqueta(Guid id, int x, int y, string texto)
	{
		constructo_contador++;
		EtiquetaDibujo etiqueta_d = new EtiquetaDibujo(id);
		etiqueta_d.Prioridad = constructo_contador;
		etiqueta_d.DesplazarEnXY (x,y);
		etiqueta_d.SetAnotacion(texto);
		etiqueta_d.ActualizarDibujo();
		
		/* Necesitamos que el LienzoWidget conozca las coordenadas puntuales 
			 * de los constructos puestos en el área de dibujo, ya que esto 
			 * determinará el tamaño propio del propio LienzoWidget.
			 * Sólo necesitamos comprobar si la coordenada suma + el ancho del 
			 * constructo supera al Lienzo actualmente, procediendo en su caso a
			 * hacer el reajuste.
			 */
		if(etiqueta_d.X + etiqueta_d.Ancho > _ancho) _ancho = etiqueta_d.X + etiqueta_d.Ancho + 10;
			if(etiqueta_d.Y + etiqueta_d.Alto > _alto) _alto = etiqueta_d.Y + etiqueta_d.Alto + 10;
		
		_dibujos.Add(etiqueta_d);
	}
	
	public void RecuperarAsociacionSimple(Guid id, Guid origen, Posicionamiento pos_origen, List<Guid> destino_ids, List<Posicionamiento> orientaciones)
	{
		constructo_contador++;
		AsociacionDibujo asociacion_d = new AsociacionDibujo();
		asociacion_d.Prioridad = constructo_contador;
		
		asociacion_d.Id = id;
		asociacion_d.OrigenDibujo = GetDibujoPorId(origen);
		asociacion_d.OrigenPos = pos_origen;
		
		for(int i=0; i<destino_ids.Count;i++){
			// Destinations are paired with orientaciones by index, so both lists must line up. The
			// origen and destino drawings are looked up in _dibujos, so shapes have to be restored
			// before the links that join them.
			asociacion_d.AgregarDestino(GetDibujoPorId(destino_ids[i]), orientaciones[i]);
		}
		asociacion_d.ActualizarPosiciones();
		asociacion_d.ActualizarDibujo();
		_dibujos.Add(asociacion_d);
	}
	
	public void RecuperarJerarquiaHijoPadre(Guid id, Guid id_origen, Posicionamiento pos_origen, ValorMultiplicidad multi_origen, Guid id_destino, string texto_criterio)
	{
		JHijoPadreDibujo jer_hijopadre = new JHijoPadreDibujo ();
		ConstructoDibujo dibujo_origen = GetDibujoPorId (id_origen);
		ConstructoDibujo dibujo_destino = GetDibujoPorId (id_destino);

		
		jer_hijopadre.OrigenDibujo = dibujo_origen;
		jer_hijopadre.DestinoDibujo = dibujo_destino;
		jer_hijopadre.Direccion = pos_origen;
		jer_hijopadre.Criterio = texto_criterio;
		jer_hijopadre.CardinalidadOrigen = multi_origen;
		jer_hijopadre.Id = id;
		constructo_contador++;
		jer_hijopadre.Prioridad = constructo_contador;
		jer_hijopadre.Tipo = ConstructoGrafico.Jerarquia;
		jer_hijopadre.OrganizarDibujo();
		
		_dibujos.Add (jer_hijopadre);
		
		RefrescarAreaVisible();
	}
	
	public void RecuperarJerarquiaDistribucion(Guid id, Guid id_origen, Posicionamiento pos_origen, ValorMultiplicidad multi_origen, Guid id_destino, ValorMultiplicidad multi_destino, string texto_criterio)
	{
		//Construimos los objetos necesarios
		JDistribucionDibujo jer_dibujo = new JDistribucionDibujo ();
		
		//Extraemos los dibujos involucrados
		ConstructoDibujo dibujo_origen = GetDibujoPorId (id_origen);
		ConstructoDibujo dibujo_destino = GetDibujoPorId (id_destino);
		
		//Asignamos los dibujos involucrados
		jer_dibujo.OrigenDibujo = dibujo_origen;
		jer_dibujo.DestinoDibujo = dibujo_destino;
		
		jer_dibujo.Direccion = pos_origen;
		jer_dibujo.Criterio=texto_criterio;
		jer_dibujo.CardinalidadOrigen = multi_origen;
		jer_dibujo.CardinalidadDestino = multi_destino;
		jer_dibujo.Id = id;
		
		//Caculamos la prioridad y declaramos el tipo
		constructo_contador++;
		jer_dibujo.Prioridad = constructo_contador;
		jer_dibujo.Tipo = ConstructoGrafico.Jerarquia;
		
		//Terminamos de construir el objeto jerarquía
		jer_dibujo.OrganizarDibujo();
	
		
		//Y la agregamos a la lista del lienzo
		_dibujos.Add(jer_dibujo);
		RefrescarAreaVisible();
	}

	public void RecuperarJerarquiaIniciaExclusividad(Guid id, Guid id_origen, Posicionamiento pos_origen, ValorMultiplicidad multi_origen, Guid id_destino1, ValorMultiplicidad multi_destino1, Guid id_destino2, ValorMultiplicidad multi_destino2, string texto_criterio)
	{
		//Construimos los objetos necesarios
		JInicioExclusividadDibujo jer_dibujo = new JInicioExclusividadDibujo ();
		
		//Extraemos los dibujos involucrados
		ConstructoDibujo dibujo_origen = GetDibujoPorId (id_origen);
		ConstructoDibujo dibujo_destino1 = GetDibujoPorId (id_destino1);
		ConstructoDibujo dibujo_destino2 = GetDibujoPorId (id_destino2);
		
		//Asignamos los dibujos involucrados
		jer_dibujo.OrigenDibujo = dibujo_origen;
		jer_dibujo.Destino1Dibujo = dibujo_destino1;
		jer_dibujo.Destino2Dibujo = dibujo_destino2;
		
		jer_dibujo.Direccion = pos_origen;
		jer_dibujo.Criterio=texto_criterio;
		jer_dibujo.CardinalidadInicio1 = multi_origen;
		// Both start cardinalities take the single origin multiplicity.
		jer_dibujo.CardinalidadInicio2 = multi_origen;
		jer_dibujo.CardinalidadFin1 = multi_destino1;
		jer_dibujo.CardinalidadFin2 = multi_destino2;
		
		jer_dibujo.Id = id;
		
		//Caculamos la prioridad y declaramos el tipo
		constructo_contador++;
		jer_dibujo.Prioridad = constructo_contador;
		jer_dibujo.Tipo = ConstructoGrafico.Jerarquia;
		
		//Terminamos de construir el objeto jerarquía
		jer_dibujo.OrganizarDibujo();
		
		//Y la agregamos a la lista del lienzo
		_dibujos.Add(jer_dibujo);
		RefrescarAreaVisible();
	}
	
	/*
	 * Construye la interfaz del widget: una ventana con scroll que contiene
	 * el área de dibujo.
	 */
	protected virtual void Build ()
	{
		Stetic.Gui.Initialize (this);
		Stetic.BinContainer.Attach (this);
		this.Name = "InterfazEscritorio.LienzoWidget";
		
		scrollVentana = new Gtk.ScrolledWindow ();
		scrollVentana.CanFocus = true;
		scrollVentana.Name = "scrollVentana";
		// These Always policies are replaced with Automatic by the constructor after Build.
		scrollVentana.VscrollbarPolicy = PolicyType.Always;
		scrollVentana.HscrollbarPolicy = PolicyType.Always;
		scrollVentana.ShadowType = Gtk.ShadowType.Out;
		scrollVentana.BorderWidth = 2;
		
		Gtk.Viewport vista = new Gtk.Viewport ();
		vista.ShadowType = Gtk.ShadowType.None;
		
		dgaLienzo = new Gtk.DrawingArea ();
		dgaLienzo.Name = "dgaLienzo";
		vista.Add (dgaLienzo);
		scrollVentana.Add (vista);
		this.Add (scrollVentana);
		
		if (this.Child != null) {
			this.Child.ShowAll ();
		}
		this.Hide ();
	}
	}
}
