using System;
using System.IO;
using System.Text;
using System.Xml;

using Gtk;

using Gdk;

using Presentador;
using InterfazEscritorio.Dibujo;

namespace InterfazEscritorio
{
	[System.ComponentModel.ToolboxItem(true)]
	public class VisualizadorWidget : Gtk.Bin, IVistaVisualizador
	{	//Miembros
		private TreeStore 				datos_arbol;
		private IPresentadorVisualizador	vslPresentador;//Referencia a presentador.
		private string					_doc;//string con xml
		
		//Nodos del TreeStore.
		//Los nodos SIEMPRE se insertan al final en cada llamada.
		//Para guardar el System.Guid en cada elemento se usa el tag "id=#", siendo # el id completo.
		//Usamos el tag "editable" para distinguir una hoja editable de una celda informativa.
		private TreeIter nodoHechos;
		private TreeIter nodoDimensiones;
		private TreeIter nodoAsociaciones;
		private TreeIter nodoEtiquetas;
		
		private static int indexHechos = -1	;
		private static int indexEtiquetas = -1;
		private static int indexDimensiones = -1;
		private static int indexAsociaciones = -1;
		
		//Controles de la vista.
		private Gtk.ScrolledWindow GtkScrolledWindow;
		private Gtk.TreeView vista_arbol;
		
		private string _ultimoElemento;	//Nombre del ultimo elemento del XML parseado.
		//Constructor
		public VisualizadorWidget ()
		{
			this.Build ();
			
			vslPresentador = new Presentador.VisualizadorPresentador (this);		//El vslPresentador recibe la vista.
			//crear arbol con datos iniciales por defecto.
			Configurar();
			Inicializar();
			KeyPressEvent+= new KeyPressEventHandler (VisualizadorWidget_KeyPressEvent);

		}

		void VisualizadorWidget_KeyPressEvent (object o, KeyPressEventArgs args)
		{
			
		}
		
		//Configura la vista inicial.
		public void Configurar()
		{
			//Crear nodos visibles en el TreeView
			TreeViewColumn columnaTexto = new TreeViewColumn ();

			CellRendererPixbuf celda_fig = new CellRendererPixbuf();
			CellRendererText  celda_txt = new CellRendererText ();

			// Add the cells to the columnas - 2 in the first 
			columnaTexto.PackStart (celda_fig, false);
			columnaTexto.PackStart (celda_txt, true);

			columnaTexto.SetAttributes (celda_fig, "pixbuf", 0);
            columnaTexto.SetAttributes (celda_txt, "text", 1);
			
            // Añadimos la columna
            vista_arbol.AppendColumn(columnaTexto);
            vista_arbol.Columns[0].Sizing = TreeViewColumnSizing.Autosize;
            vista_arbol.EnableGridLines = TreeViewGridLines.None;
            vista_arbol.HeadersVisible = false;
            vista_arbol.Columns[0].SetCellDataFunc(celda_txt, new TreeCellDataFunc(RenderInfoColumn));
			// An edited row keeps the new text in column 1. The handler is attached once here, not
			// on every render.
			celda_txt.Edited += delegate (object o, EditedArgs args)
								{
									TreeIter tree;
									vista_arbol.Model.GetIter(out tree, new TreePath(args.Path));
									vista_arbol.Model.SetValue(tree,1,args.NewText);
								};
		}

		//Agrega la estructura base del árbol.
		public void Inicializar()
		{
			// Column 0 holds the icon, column 1 the visible text and column 2 the metadata ("nivel
			// 1", "editable" or "editable, id=<guid>") that the lookups and the cell renderer
			// match on.
			datos_arbol = new TreeStore (typeof(Gdk.Pixbuf), typeof (string), typeof (string));	
			vista_arbol.Model = datos_arbol;
			
			// The four roots; the Procesar methods find each child under its root by its id.
			nodoHechos = datos_arbol.AppendValues(new Pixbuf("recursos/hecho.png"), "Hechos", "nivel 1");
			nodoDimensiones = datos_arbol.AppendValues(new Pixbuf("recursos/dimension.png"), "Dimensiones", "nivel 1");
			nodoAsociaciones = datos_arbol.AppendValues(new Pixbuf("recursos/asociacion.png"), "Asociaciones", "nivel 1");
			nodoEtiquetas = datos_arbol.AppendValues(new Pixbuf("recursos/etiqueta.gif"), "Etiquetas", "nivel 1");
		}
		
		/// <summary>
		/// Searches only the direct children of each root, in the order Hechos, Dimensiones,
		/// Asociaciones, Etiquetas, and returns the first row whose metadata contains the text.
		/// </summary>
		public bool BuscarNodoPorMetadata (string datos, out TreeIter nodobuscado)
		{
			if (BuscarNodoPorColumna (nodoHechos, 2, datos, out nodobuscado))
				return true;
			else if (BuscarNodoPorColumna (nodoDimensiones, 2, datos, out nodobuscado))
				return true;
			else if (BuscarNodoPorColumna (nodoAsociaciones, 2, datos, out nodobuscado))
				return true;
			else if (BuscarNodoPorColumna (nodoEtiquetas, 2, datos, out nodobuscado))
				return true;
			else {
				nodobuscado = new TreeIter ();			//El parametro de salida debe quedar asignado aunque no se encuentre nada.
				return false;
			}
		}
		
		///<summary>
		///Carga datos de ejemplo en el arbol.
		///
		///</summary>
		[Obsolete ("Es una demostración, no posee funcionalidad real.")]
		public void visDemo()
		{

			vista_arbol.Model = datos_arbol;
			// Insertamos nodos fijos.
			TreeIter nodoHechos = datos_arbol.AppendValues(new Pixbuf("recursos/hecho.png"), "Hechos", "nivel 1");
			TreeIter nodoHecho1 = datos_arbol.AppendValues(nodoHechos,new Pixbuf("recursos/hecho.png"),"Ventas","editable");
			TreeIter nodoMedida1 = datos_arbol.AppendValues(nodoHecho1,new Pixbuf("recursos/medida.gif"),"Cantidad Vendida","editable");	
				     datos_arbol.AppendValues(nodoMedida1,new Pixbuf("recursos/categoria.gif"),"Aditivo","");
			TreeIter nodoMedida2 =  datos_arbol.AppendValues(nodoHecho1,new Pixbuf("recursos/medida.gif"),"Vuelto Entregado","editable");	
					 datos_arbol.AppendValues(nodoMedida2,new Pixbuf("recursos/categoria.gif"),"Aditivo","");
				
			TreeIter nodoDimensiones = datos_arbol.AppendValues(new Pixbuf("recursos/dimension.png"), "Dimensiones", "nivel 1");
			TreeIter nodoDimenSucursal = datos_arbol.AppendValues(nodoDimensiones,new Pixbuf("recursos/dimension.png"),"Sucursal","editable");
				     datos_arbol.AppendValues(nodoDimenSucursal, new Pixbuf("recursos/categoria.gif"),"CódigoSucursal","editable");
				     datos_arbol.AppendValues(nodoDimenSucursal, new Pixbuf("recursos/categoria.gif"),"Teléfono","editable");
				     datos_arbol.AppendValues(nodoDimenSucursal, new Pixbuf("recursos/categoria.gif"),"Dirección","editable");
				
			TreeIter nodoDimenTemporal = datos_arbol.AppendValues(nodoDimensiones, new Pixbuf("recursos/dimension.png"),"Tiempo","");		
				     datos_arbol.AppendValues(nodoDimenTemporal, new Pixbuf("recursos/categoria.gif"),"Día","editable");
				     datos_arbol.AppendValues(nodoDimenTemporal, new Pixbuf("recursos/categoria.gif"),"Mes","editable");
				     datos_arbol.AppendValues(nodoDimenTemporal, new Pixbuf("recursos/categoria.gif"),"Año","editable");
					 	
			TreeViewColumn columnaTexto = new TreeViewColumn ();

			CellRendererPixbuf celda_fig = new Gtk.CellRendererPixbuf();
			CellRendererText celda_txt = new Gtk.CellRendererText ();

			// Add the cells to the columnas - 2 in the first 
			columnaTexto.PackStart (celda_fig, false);
			columnaTexto.PackStart (celda_txt, true);

			columnaTexto.SetAttributes (celda_fig, "pixbuf", 0);
            columnaTexto.SetAttributes (celda_txt, "text", 1);
			
            // Añadimos la columna
            vista_arbol.AppendColumn(columnaTexto);
            vista_arbol.Columns[0].Sizing = TreeViewColumnSizing.Autosize;
            vista_arbol.EnableGridLines = TreeViewGridLines.None;
            vista_arbol.HeadersVisible = false;
            vista_arbol.Columns[0].SetCellDataFunc(celda_txt, new TreeCellDataFunc(RenderInfoColumn));

			
			
		}
		/// <summary>
		/// Renderiza una columna con informacion en el TreeView.
		/// </summary>
		private void RenderInfoColumn (Gtk.TreeViewColumn column, Gtk.CellRenderer cell, 
										Gtk.TreeModel model, Gtk.TreeIter iter)
        {
			
            Gtk.CellRendererText cr = cell as Gtk.CellRendererText;

            string texto = model.GetValue(iter, 1).ToString();
            cr.Text = texto;

			string datos_extra_celda = model.GetValue(iter, 2).ToString();
			//Cambio los indicadores dependiendo de que tipo de celda sea.
			cr.Font = "italic";
			cr.Editable = false;
			// "nivel 1" is tested first, so a root row stays bold and read-only even if its
			// metadata also contained "editable".
			if (datos_extra_celda.Contains("nivel 1"))
			{
            cr.Font = "bold";
			}
            else if (datos_extra_celda.Contains("editable"))
            {
			cr.Font = "normal";
			cr.Editable = true;
            }
                
        }
		
		private bool HijoPresentePorMetadata (TreeIter padre, string datos)
		{
			TreeIter tree;
			string read = "";
			
			// Only direct children are scanned. A child whose metadata contains the text counts as
			// a match, so the text "id=" alone would match every row that has an id.
			if (datos_arbol.IterChildren (out tree, padre))	//Si existe y tiene hijos (aparte de su metadata)
			{
				do {
					read = datos_arbol.GetValue (tree, 2).ToString ();
					if (read.Contains (datos))
						return true;
				} while (datos_arbol.IterNext(ref tree));	//El ciclo termina si no hay nada mas en la lista o se encuentra uno compatible.
				return false;
			} else 
				return false;
		}
		
		public void SeleccionarNodo (TreeIter nodo)
		{
			vista_arbol.Selection.SelectIter (nodo);			
		}

		public void SeleccionarNodoPorId(Guid id) {
			TreeIter nodo;

			if (this.BuscarNodoPorMetadata (id.ToString(), out nodo)) {
				// The parents are expanded before selecting, so the selected row is visible.
				ExpandirANodo(nodo);
				this.SeleccionarNodo(nodo);
				}
		}
		
		public void ExpandirANodo (TreeIter nodo_a_mostrar)
		{
			vista_arbol.ExpandToPath (vista_arbol.Model.GetPath(nodo_a_mostrar));			
		}
		
		public void AgregarHecho (string nombre, Guid id)
		{
			datos_arbol.AppendValues(nodoHechos, new Pixbuf("recursos/hecho.png"), nombre, "editable, id="+id.ToString());
		}

		public void AgregarMedida (Guid hecho_id, string nombre, Guid id)
		{
			//buscamos el hecho donde se agregará la medida.
			TreeIter hecho;
			// Measures are only looked up under direct children of "Hechos". If no fact has this
			// id, the measure is silently dropped.
			if (this.BuscarNodoPorColumna (nodoHechos, 2, hecho_id.ToString(), out hecho))
			{
			datos_arbol.AppendValues(hecho,new Pixbuf("recursos/medida.gif"), nombre,"editable, id=" + id.ToString());
			}
		}

		public void AgregarDimension (string nombre, Guid id)
		{
			datos_arbol.AppendValues(nodoDimensiones, new Pixbuf("recursos/dimension.png"), nombre, "editable, id="+id.ToString());
		}

		public bool NodoEstaSeleccionado (TreeIter nodo)
		{
			return vista_arbol.Selection.IterIsSelected (nodo);
		}
		
		/// <summary>
		/// The match is a substring match with Contains, so an empty search string matches the
		/// first child. When nothing matches, iter is left as an empty TreeIter.
		/// </summary>
		public bool BuscarNodoPorColumna (TreeIter padre, int columna, string datos, out TreeIter iter)
		{
			TreeIter tree;
			string read = "";
			
			if (datos_arbol.IterChildren (out tree, padre))
			{
				do
				{
					read = datos_arbol.GetValue (tree, columna).ToString();
					if (read.Contains (datos))
					{
						iter = tree;
						return true;
					}	
				} while (datos_arbol.IterNext(ref tree));	//Busco hasta que no hayan mas hijos
				
				iter = new TreeIter();
				return false;		//No encontré nada.	
			} else 
			{
				iter = new TreeIter();
				return false;
			}
		}

		public void BorrarFilaPorId (Guid id)
		{
		TreeIter node;			
		if (this.BuscarNodoPorMetadata (id.ToString (), out node))
			{
				// Removing a row also removes its children, such as the measures under a fact.
				datos_arbol.Remove(ref node);
			}
		}
		
		
		// Remueve el o los nodos hijos - iterativo.
		private void RemoveAllChildren(TreeStore model, TreeIter node)
		{
			
			TreeIter iter;
			if (model.IterChildren(out iter, node))
			{
				// After Remove the iterator points to the next sibling, or becomes invalid after
				// the last one, so the loop ends once all children are gone.
				while(model.IterIsValid(iter)) {
					model.Remove(ref iter); // Despues de remover el iterador pasa al siguiente
				}
			}
		}
		
		///<summary>
		///Actualiza el árbol con los datos presentes en el programa de escritorio.
		///</summary>
		public void RefrescarVisualizador()
		{
			ObtenerModeloEnXml();
			
			// The per-type counters are reset before each walk, so each counts the elements of its
			// type in the XML.
			indexAsociaciones=-1;
			indexDimensiones=-1;
			indexEtiquetas=-1;
			indexHechos=-1;
			byte[] byteArray = Encoding.UTF8.GetBytes(_doc);
			MemoryStream stream = new MemoryStream(byteArray);
			stream.Flush();
			stream.Position = 0;
			
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, the parser does not fetch external DTDs or entities referenced by
			// the model XML.
			xmlDoc.XmlResolver = null;
				xmlDoc.Load(stream);
			ProcesarXmlArbolRecursivo(xmlDoc.DocumentElement);
		}
		
		/// <summary>
		/// Logica de procesamiento de nodos del arbol XML.
		/// Incluye métodos:<br/>
		/// - ProcesarHecho, ProcesarDimension, ProcesarAsociacion,<br/>
		///  ProcesarAsociacionJerarquia, ProcesarEtiqueta
		///  </summary>
		private void ProcesarXmlArbolRecursivo (XmlNode root)
		{
			// Text, comment and other non-element nodes end the walk along that branch, since
			// their siblings are never visited.
			if (root is XmlElement)
			{
				string node = root.Name;
				switch (node)
				{
					// Elements of a known type are not descended into, so nested known elements
					// are not shown; only the walk to the following sibling continues.
					case "Hecho": ProcesarHecho((XmlElement) root);
						ProcesarXmlArbolRecursivo(root.NextSibling);
						break;
					case "Dimension": ProcesarDimension((XmlElement) root);
						ProcesarXmlArbolRecursivo(root.NextSibling);
						break;
					case "Asociacion": ProcesarAsociacion((XmlElement) root);
						ProcesarXmlArbolRecursivo(root.NextSibling);
						break;
					case "Etiqueta": ProcesarEtiqueta((XmlElement) root);
						ProcesarXmlArbolRecursivo(root.NextSibling);
						break;
					case "AsociacionJerarquia":ProcesarAsociacionJerarquia((XmlElement) root);
						ProcesarXmlArbolRecursivo(root.NextSibling);
						break;
					default:
						if (root.HasChildNodes) ProcesarXmlArbolRecursivo(root.FirstChild);
						// Each sibling adds one level of recursion, so the stack depth grows with
						// the number of consecutive siblings.
						if (root.NextSibling != null) ProcesarXmlArbolRecursivo(root.NextSibling);
						break;
				}
				
			} 				
		}
		
		private void ProcesarHecho(XmlElement hecho)
		{string id = "null";	//Inicio mal los valores para que me den errores los casos en que no se entran a los "set"
			string nombre = "null";
			indexHechos ++;
			//Recorro el nodo en busca de atributos en específico
			foreach (XmlNode node in hecho.ChildNodes)
			{
				if (node is XmlElement)
				{
					if (node.Name == "Id")
					{
						// An empty Id or Nombre element gives an empty text. If either element is
						// absent, the literal "null" is kept.
						id = node.InnerText;
					}
					if (node.Name == "Nombre")
					{
						nombre = node.InnerText;
					}
				}
			}
			//Ahora actualizo el nodo.
			TreeIter tree;
			
			// An existing row is found by id and updated in place, whatever its position.
			if (!(HijoPresentePorMetadata(this.nodoHechos, id)))	//Si no tiene el nodo
			{
				datos_arbol.AppendValues(nodoHechos, new Pixbuf("recursos/hecho.png"), nombre, "editable, id="+id);	//Añado un hecho
			} else {
			BuscarNodoPorColumna(nodoHechos, 2, id, out tree);	//Si lo tiene lo actualizo (ROOT nodo "Hechos", en la fila con su id)
			datos_arbol.SetValues(tree, new Pixbuf("recursos/hecho.png"), nombre, "editable, id="+id);
				}
		}

		private void ProcesarDimension (XmlElement dim)
		{
		string id = "null";	//Inicio mal los valores para que me den errores los casos en que no se entran a los "set"
			string nombre = "null";
			indexDimensiones ++;
			//Recorro el nodo en busca de atributos en específico
			foreach (XmlNode node in dim.ChildNodes)
			{
				if (node is XmlElement)
				{
					if (node.Name == "Id")
					{
						id = node.InnerText;
					}
					if (node.Name == "Nombre")
					{
						nombre = node.InnerText;
					}
				}
			}
			//Ahora actualizo el nodo.
			TreeIter tree;
			
			if (!(HijoPresentePorMetadata(this.nodoDimensiones, id)))	//Si no tiene el nodo
			{
				datos_arbol.AppendValues(nodoDimensiones, new Pixbuf("recursos/dimension.png"), nombre, "editable, id="+id);	//Añado una dimension
			} else {
			BuscarNodoPorColumna(nodoDimensiones, 2, id, out tree);	//Si lo tiene lo actualizo (ROOT nodo "Dimensiones", en la fila con su id)
			datos_arbol.SetValues(tree, new Pixbuf("recursos/dimension.png"), nombre, "editable, id="+id);
				}
		}
		
		private void ProcesarAsociacion (XmlElement asoc)
		{
		string id = "null";	//Inicio mal los valores para que me den errores los casos en que no se entran a los "set"
			string nombre = "null";
			indexAsociaciones ++;
			//Recorro el nodo en busca de atributos en específico
			foreach (XmlNode node in asoc.ChildNodes)
			{
				if (node is XmlElement)
				{
					if (node.Name == "Id")
					{
						id = node.InnerText;
					}
					if (node.Name == "Nombre")
					{
						nombre = node.InnerText;
					}
				}
			}
			//Ahora actualizo el nodo.
			TreeIter tree;
			if (!(HijoPresentePorMetadata(this.nodoAsociaciones, id)))	//Si no tiene el nodo
			{
				datos_arbol.AppendValues(nodoAsociaciones, new Pixbuf("recursos/asociacion.png"), nombre, "editable, id="+id);	//Añado una asociacion
			} else {
			BuscarNodoPorColumna(nodoAsociaciones, 2, id, out tree);	//Si lo tiene lo actualizo (ROOT nodo "Asociaciones", en la fila con su id)
			datos_arbol.SetValues(tree, new Pixbuf("recursos/asociacion.png"), nombre, "editable, id="+id);
				}
		}
		
		private void ProcesarAsociacionJerarquia(XmlElement jerarquia)
		{
		string id = "null";	//Inicio mal los valores para que me den errores los casos en que no se entran a los "set"
			string nombre = "null";
			// Hierarchy associations share the Asociaciones counter and root, so both kinds are
			// counted together in document order.
			indexAsociaciones ++;
			//Recorro el nodo en busca de atributos en específico
			foreach (XmlNode node in jerarquia.ChildNodes)
			{
				if (node is XmlElement)
				{
					if (node.Name == "Id")
					{
						id = node.InnerText;
					}
					if (node.Name == "Nombre")
					{
						nombre = node.InnerText;
					}
				}
			}
			//Ahora actualizo el nodo.
			TreeIter tree;
			if (!(HijoPresentePorMetadata(this.nodoAsociaciones, id)))	//Si no tiene el nodo
			{
				datos_arbol.AppendValues(nodoAsociaciones, new Pixbuf("recursos/jerarquia.png"), nombre, "editable, id="+id);	//Añado una asociacion
			} else {
			BuscarNodoPorColumna(nodoAsociaciones, 2, id, out tree);	//Si lo tiene lo actualizo (ROOT nodo "Asociaciones", en la fila con su id)
			datos_arbol.SetValues(tree, new Pixbuf("recursos/jerarquia.png"), nombre, "editable, id="+id);
				}
		}
		
		private void ProcesarEtiqueta(XmlElement etiqueta)
		{
		string id = "null";	//Inicio mal los valores para que me den errores los casos en que no se entran a los "set"
			string nombre = "null";
			indexEtiquetas ++;
			//Recorro el nodo en busca de atributos en específico
			foreach (XmlNode node in etiqueta.ChildNodes)
			{
				if (node is XmlElement)
				{
					if (node.Name == "Id")
					{
						id = node.InnerText;
					}
					if (node.Name == "Nombre")
					{
						nombre = node.InnerText;
					}
				}
			}
			//Ahora actualizo el nodo.
			TreeIter tree;
			if (!(HijoPresentePorMetadata(this.nodoEtiquetas, id)))	//Si no tiene el nodo
			{
				datos_arbol.AppendValues(nodoEtiquetas, new Pixbuf("recursos/etiqueta.gif"), nombre, "editable, id="+id);	//Añado una etiqueta
			} else {
			BuscarNodoPorColumna(nodoEtiquetas, 2, id, out tree);	//Si lo tiene lo actualizo (ROOT nodo "Etiquetas", en la fila con su id)
			datos_arbol.SetValues(tree, new Pixbuf("recursos/etiqueta.gif"), nombre, "editable, id="+id);
				}
		}
		
		/// <summary>
		/// Recorre el arbol XML y agrega sus textos y comentarios bajo el nodo "Hechos".
		/// </summary>
		private void RecurseXmlDocument (XmlNode root)
		{
			if (root is XmlElement)
			{
				// Only the last element name is kept. Text and comment nodes are appended under
				// "Hechos" as editable rows.
				_ultimoElemento = root.Name;
				if (root.HasChildNodes) RecurseXmlDocument(root.FirstChild);
				if (root.NextSibling != null) RecurseXmlDocument(root.NextSibling);
			} else if (root is XmlText)
			{
				// A text node does not continue to its next sibling, so content after it in the
				// same parent is skipped.
				string texto = (root as XmlText).Value;
				datos_arbol.AppendValues(nodoHechos,  new Pixbuf("recursos/categoria.gif"), texto, "editable");
			} else if (root is XmlComment)
			{
				String comentario = root.Value;
				datos_arbol.AppendValues(nodoHechos, new Pixbuf("recursos/dimension.png"), comentario, "editable");
				if (root.HasChildNodes) RecurseXmlDocument(root.FirstChild);
				if (root.NextSibling != null) RecurseXmlDocument(root.NextSibling);
			}
		}

		///<summary>
		///Obtiene el modelo completo en XML.
		///</summary>
		public void ObtenerModeloEnXml()
		{
			_doc = vslPresentador.OnObtenerModeloEnXml();
		}

		//Construye los controles de la vista.
		protected virtual void Build ()
		{
			// The Stetic initialisation must run before any child widgets are created.
			Stetic.Gui.Initialize (this);
			Stetic.BinContainer.Attach (this);
			this.Name = "InterfazEscritorio.VisualizadorWidget";
			this.GtkScrolledWindow = new Gtk.ScrolledWindow ();
			this.GtkScrolledWindow.Name = "GtkScrolledWindow";
			this.GtkScrolledWindow.ShadowType = Gtk.ShadowType.In;
			this.vista_arbol = new Gtk.TreeView ();
			this.vista_arbol.CanFocus = true;
			this.vista_arbol.Name = "vista_arbol";
			this.GtkScrolledWindow.Add (this.vista_arbol);
			this.Add (this.GtkScrolledWindow);
			if (this.Child != null) {
				this.Child.ShowAll ();
			}
			// The widget starts hidden, so its owner has to show it.
			this.Hide ();
		}
	}
}
