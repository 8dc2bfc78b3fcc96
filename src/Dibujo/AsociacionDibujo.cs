using System;
using System.Collections.Generic;
using Cairo;
using Gdk;
using Gtk;

using Presentador;

namespace InterfazEscritorio.Dibujo
{
    /// <summary>
    /// Dibujo de una asociación: una polilínea que une un constructo origen
    /// con uno o varios constructos destino.
    /// </summary>
    public class AsociacionDibujo : ConstructoDibujo
    {
        /// <summary>
        /// Holds a reference to the origin shape, so positions are recomputed from wherever that
        /// shape currently is.
        /// </summary>
        private ConstructoDibujo _origenDibujo;
        private Posicionamiento _origenPos; //Referencia al punto de partida

        /// <summary>
        /// Parallel to _destinosPos: index i of each list describes the same target, so both must
        /// always be added to together.
        /// </summary>
        private List<ConstructoDibujo> _destinosDibujos;
        private List<Posicionamiento> _destinosPos;

        /// <summary>
        /// Cache of the last computed target points, rebuilt on every call to
        /// CalcularPuntosDestinos, read when drawing the selection markers.
        /// </summary>
        private List<int> _destinosX;
        private List<int> _destinosY;

        public AsociacionDibujo()
        {
            _id = Guid.NewGuid();
            _tipo = ConstructoGrafico.AGREGACION;
            _elementos = new List<CairoDibujable>();
            PoliLinea poli = new PoliLinea();
            _elementos.Add(poli);
            _destinosDibujos = new List<ConstructoDibujo>();
            _destinosPos = new List<Posicionamiento>();
            _destinosX = new List<int>();
            _destinosY = new List<int>();
        }

        /// <summary>
        /// Referencia al origen (ConstructoDibujo)
        /// </summary>
        public ConstructoDibujo OrigenDibujo
        {
            get { return _origenDibujo; }
            set { _origenDibujo = value; }
        }

        /// <summary>
        /// Lista de los constructos destino.
        /// </summary>
        public List<ConstructoDibujo> DestinosDibujos
        {
            get { return _destinosDibujos; }
            set { _destinosDibujos = value; }
        }

        /// <summary>
        /// Posiciones (Arriba, Abajo, Izq, Dcha) en la que se asociara
        /// cada destinos con su Origen.
        /// </summary>
        public List<Posicionamiento> DestinosPos
        {
            get { return _destinosPos; }
            set { _destinosPos = value; }
        }

        /// <summary>
        /// Posicion (Izq, Dcha, Arriba, Abajo) en la que se asociara el origen con su destino.
        /// </summary>
        public Posicionamiento OrigenPos
        {
            get { return _origenPos; }
            set { _origenPos = value; }
        }

        /// <summary>
        /// Devuelve el punto inicial de la asociación en base a la posición
        /// (Arriba, Abajo, Izq, Dcha) del origen
        /// </summary>
        /// <param name="origen_x"></param> <param name="origen_y"></param>
        protected void ObtenerPuntoOrigen(out int origen_x, out int origen_y)
        {
            origen_x = 0;
            origen_y = 0;

            // Left at (0, 0) when OrigenPos matches none of the four sides; otherwise
            // _origenDibujo must be set, or the member access throws.
            switch (OrigenPos)
            {
                case Posicionamiento.Inferior:
                    // Integer division rounds the midpoint down: a shape at X = 10 with Ancho = 25
                    // gives 10 + 12 = 22.
                    origen_x = _origenDibujo.X + _origenDibujo.Ancho / 2;
                    origen_y = _origenDibujo.Y + _origenDibujo.Alto;
                    break;
                case Posicionamiento.Superior:
                    origen_x = _origenDibujo.X + _origenDibujo.Ancho / 2;
                    origen_y = _origenDibujo.Y;
                    break;
                case Posicionamiento.Derecha:
                    origen_x = _origenDibujo.X + _origenDibujo.Ancho;
                    origen_y = _origenDibujo.Y + _origenDibujo.Alto / 2;
                    break;
                case Posicionamiento.Izquierda:
                    origen_x = _origenDibujo.X;
                    origen_y = _origenDibujo.Y + _origenDibujo.Alto / 2;
                    break;
            }
        }

        /// <summary>
        /// Calcula el punto del constructo de origen en donde
        /// la asociación se tiene que enlazar.
        /// </summary>
        protected void CalcularPuntoOrigen()
        {
            int origen_x;
            int origen_y;

            ObtenerPuntoOrigen(out origen_x, out origen_y);
            (_elementos[0] as PoliLinea).SetOrigen(origen_x, origen_y);
        }

        /// <summary>
        /// Calcula todos los puntos donde tiene que asociarse con los Destinos.
        /// </summary>
        protected void CalcularPuntosDestinos()
        {
            (_elementos[0] as PoliLinea).BorrarDestinos();
            // Cleared together with the polyline targets so a recalculation never leaves points
            // from a previous layout or a removed target.
            _destinosX.Clear();
            _destinosY.Clear();
            for(int i = 0; i < _destinosDibujos.Count; i++)
            {
                int destino_x = 0;
                int destino_y = 0;

                // Throws if _destinosPos has fewer entries than _destinosDibujos; a side not
                // listed here leaves the point at (0, 0).
                switch (_destinosPos[i])
                {
                    case Posicionamiento.Inferior:
                        destino_x = _destinosDibujos[i].X + _destinosDibujos[i].Ancho / 2;
                        destino_y = _destinosDibujos[i].Y + _destinosDibujos[i].Alto;
                        break;
                    case Posicionamiento.Superior:
                        destino_x = _destinosDibujos[i].X + _destinosDibujos[i].Ancho / 2;
                        destino_y = _destinosDibujos[i].Y;
                        break;
                    case Posicionamiento.Derecha:
                        destino_x = _destinosDibujos[i].X + _destinosDibujos[i].Ancho;
                        destino_y = _destinosDibujos[i].Y + _destinosDibujos[i].Alto / 2;
                        break;
                    case Posicionamiento.Izquierda:
                        destino_x = _destinosDibujos[i].X;
                        destino_y = _destinosDibujos[i].Y + _destinosDibujos[i].Alto / 2;
                        break;
                }

                (_elementos[0] as PoliLinea).AgregarDestino(destino_x, destino_y);
                _destinosX.Add(destino_x);
                _destinosY.Add(destino_y);
            }
        }

        /// <summary>
        /// Añade un destino a la referencia de la asociación.
        /// </summary>
        /// <param name="destino">ConstructoDibujo destino</param>
        /// <param name="destino_pos">Posición del destino</param>
        public void AgregarDestino(ConstructoDibujo destino, Posicionamiento destino_pos)
        {
            // Appended in the same call as the shape so the indices of the two lists stay aligned.
            _destinosPos.Add(destino_pos);
            _destinosDibujos.Add(destino);
        }

        /// <summary>
        /// Coloca en la referencia el constructo Origen.
        /// </summary>
        /// <param name="origen">Origen</param>
        public void SetOrigen(ConstructoDibujo origen)
        {
            _origenDibujo = origen;
        }

        public void ObtenerPuntoCentroide(out int x_centro, out int y_centro)
        {
            x_centro = (int)(_elementos[0] as PoliLinea).PuntoCentro.X;
            y_centro = (int)(_elementos[0] as PoliLinea).PuntoCentro.Y;
        }

        /// <summary>
        /// Actualiza todos los puntos para la adaptación al nuevo dibujo
        /// </summary>
        public void ActualizarPosiciones()
        {
            // Origin before targets, then the polyline refresh, so the line is rebuilt from the
            // current points of both ends.
            CalcularPuntoOrigen();
            CalcularPuntosDestinos();
            (_elementos[0] as PoliLinea).ActualizarPosicion();
        }

        /// <summary>
        /// Matches by Id rather than by reference, so a different object carrying the same Id also
        /// counts.
        /// </summary>
        public bool ExisteDestino(Guid id)
        {
            foreach(ConstructoDibujo constructo in _destinosDibujos)
            {
                if(constructo.Id.Equals(id))
                    return true;
            }
            return false;
        }

        #region Métodos

        /// <summary>
        /// Dibuja en el contexto recibido cada elemento de la asociacion.
        /// </summary>
        /// <param name="contexto">Contexto en el que se dibujara.</param>
        public override void Dibujar(Cairo.Context contexto)
        {
            // The line itself is drawn first so the selection squares are painted on top of it.
            foreach (CairoDibujable elemento in _elementos)
            {
                elemento.DibujarDesdeBuffer(contexto);
            }
            
            //Pintamos un cuadrado verde encima cuando este selecionado
            int central_x;
            int central_y;
            int origen_x;
            int origen_y;

            if (Seleccionado)
            {
                // Save and Restore keep the green colour from leaking into later drawing on the
                // same context.
                contexto.Save();
                contexto.Color = new Cairo.Color(0.0, 1.0, 0.0);

                ObtenerPuntoCentroide(out central_x, out central_y);
                // A 20 by 20 square centred on the point: centre (100, 50) gives a square from
                // (90, 40) to (110, 60).
                contexto.Rectangle(central_x - 10, central_y - 10, 20, 20);
                contexto.Stroke();

                // The origin square uses a freshly computed point, not one stored in the polyline,
                // so it follows the origin shape directly.
                ObtenerPuntoOrigen(out origen_x, out origen_y);
                contexto.Rectangle(origen_x - 10, origen_y - 10, 20, 20);
                contexto.Stroke();

                // Recomputed here because _destinosX and _destinosY are otherwise only filled by
                // ActualizarPosiciones; this also resets the polyline targets.
                CalcularPuntosDestinos();

                // The squares are only added to the path inside the loop and are stroked once
                // afterwards, all in one stroke.
                for (int i = 0; i < _destinosX.Count; i++)
                {
                    contexto.Rectangle(_destinosX[i] - 10, _destinosY[i] - 10, 20, 20);
                }

                contexto.Stroke();
                contexto.Restore();
            }
        }

        /// <summary>
        /// Mueve todos los elementos de la asociación en dx y dy;
        /// </summary>
        public override void DesplazarEnXY(int dx, int dy)
        {
            (_elementos[0] as PoliLinea).DesplazarPuntos(dx, dy);
        }

        /// <summary>
        /// Alto de la asociación
        /// </summary>
        public override int Alto
        {
            // The size is that of the polyline, not stored separately, so it changes whenever the
            // points do.
            get { return (_elementos[0] as PoliLinea).Alto; }
        }

        /// <summary>
        /// Ancho de la asociación
        /// </summary>
        public override int Ancho
        {
            get { return (_elementos[0] as PoliLinea).Ancho; }
        }

        #endregion
    }
}
