/*
 * Chooses the next avatar state for a computer-controlled fighter from the difficulty, round and
 * random generator held in the shared cBase. Each call to GetNuevoEstado either counts down a
 * decision timer or, once it reaches zero or a strike is forced, reloads it with a random delay
 * and picks a state. The pick comes from GetNuevoEstadoInteligente or from a weighted draw over a
 * (state, weight) table. Subclasses fill that table in DefinirProbabilidades through
 * NuevaProbabilidad, and the base constructor triggers this. Between decisions the method returns
 * cEstados.nulo.
 */
using System.Collections.Generic;
using cDificultad = AvatarPunch.AvatarPunch.cDificultad;

namespace AvatarPunch
{
    public class cIAGenerica
    {
        /// <summary>
        /// Shared game state that supplies Dificultad, IndiceRondaActual, the random generator and
        /// the GameTime that advances the timer.
        /// </summary>
        protected cBase dBase;

        //Controlar el tiempo entre cada posible cambio de estado
        private cTimer temporizadorEntreCambiosIA = new cTimer();        

        //Controlar lo que debe hacer la IA 
        protected int sumaProbabilidades = 0;
        /// <summary>
        /// Weights kept in insertion order; entry i pairs with listaEstadosAsociados[i], and in the
        /// shown code sumaProbabilidades is their total because only NuevaProbabilidad writes these
        /// three.
        /// </summary>
        private List<int> listaProbabilidades = new List<int>();

        //Semáforo para no repetir ida o vuelta cuando gira el arte marcial para la derecha o para la izquierda
        private cAvatar.cEstados ultimoEstadoDevuelto = cAvatar.cEstados.nulo;

        /// <summary>
        /// Parallel to listaProbabilidades, so both lists must always grow together.
        /// </summary>
        private List<cAvatar.cEstados> listaEstadosAsociados = new List<cAvatar.cEstados>();

        /// <summary>
        /// Each subclass constructor overwrites this after the base constructor has run.
        /// </summary>
        public string NombreIA = "GENERICA";

        public cIAGenerica(cBase dBase)
        {
            this.dBase = dBase;
            // Virtual call from the base constructor: a subclass override runs here before the
            // subclass constructor body, so it may use only fields that are already initialised,
            // such as the two lists above.
            DefinirProbabilidades();
        }

        /// <summary>
        /// A state added twice gets two entries whose weights effectively add up, and a weight of 0
        /// is stored but can never be drawn.
        /// </summary>
        protected void NuevaProbabilidad(cAvatar.cEstados estado, int probabilidad)
        {
            listaProbabilidades.Add(probabilidad);
            listaEstadosAsociados.Add(estado);
            sumaProbabilidades += probabilidad;
        }


        /// <summary>
        /// Left empty here, so a plain cIAGenerica has an empty table and sumaProbabilidades stays
        /// 0.
        /// </summary>
        protected virtual void DefinirProbabilidades()
        { }

        /// <summary>
        /// Percentage that rises by incrementoPorRonda per round up to a cap set by difficulty: on
        /// normal, round index 2 gives 10+5*2=20, and index 4 gives 30, which is clamped to 25; a
        /// difficulty that matches no case keeps the defaults 25/5/90.
        /// </summary>
        public int ProbabilidadEsquiveAutomatico
        {
            get
            {
                int probabilidadBase = 25;
                int incrementoPorRonda = 5;
                int maximo = 90;

                switch (dBase.Dificultad)
                {
                    case cDificultad.muyFacil:
                        probabilidadBase = 0;
                        incrementoPorRonda = 5;
                        maximo = 10;
                        break;
                    case cDificultad.facil:
                        probabilidadBase = 5;
                        incrementoPorRonda = 5;
                        maximo = 15;
                        break;
                    case cDificultad.normal:
                        probabilidadBase = 10;
                        incrementoPorRonda = 5;
                        maximo = 25;
                        break;
                    case cDificultad.dificil:
                        probabilidadBase = 35;
                        incrementoPorRonda = 5;
                        maximo = 50;
                        break;
                    case cDificultad.locura:
                        probabilidadBase = 50;
                        incrementoPorRonda = 5;
                        maximo = 75;
                        break;
                }

                int resControl = probabilidadBase + (incrementoPorRonda * dBase.IndiceRondaActual);
                if (resControl > maximo) resControl = maximo;
                return resControl;
            }
        }

        /// <summary>
        /// Same formula with higher bases and caps; GetNuevoEstado tests random.Next(0,100) &lt;
        /// value, so on dificil at round index 3 (50+15=65) about 65 decisions in 100 go to
        /// GetNuevoEstadoInteligente, and every cap stays below 100.
        /// </summary>
        protected int ProbabilidadInteligencia
        {
            get
            {
                int probabilidadBase = 25;
                int incrementoPorRonda = 5;
                int maximo=80;

                switch (dBase.Dificultad)
                {
                    case cDificultad.muyFacil:
                        probabilidadBase = 10;                        
                        incrementoPorRonda = 5;
                        maximo = 50;
                        break;
                    case cDificultad.facil:
                        probabilidadBase = 15;                        
                        incrementoPorRonda = 5;
                        maximo = 70;
                        break;
                    case cDificultad.normal:
                        probabilidadBase = 30;                        
                        incrementoPorRonda = 5;
                        maximo=85;
                        break;
                    case cDificultad.dificil:
                        probabilidadBase = 50;                        
                        incrementoPorRonda = 5;
                        maximo=90;
                        break;
                    case cDificultad.locura:
                        probabilidadBase = 70;                        
                        incrementoPorRonda = 5;
                        maximo=95;
                        break;
                }

                int resControl=probabilidadBase + (incrementoPorRonda * dBase.IndiceRondaActual);
                if(resControl>maximo) resControl=maximo;

                return resControl;
            }
        }

        /// <summary>
        /// Delay loaded into the decision timer: timeMinimo plus timeAleatorio times NextDouble,
        /// which lies in [0,1). On facil this is at least 2 and below 7, and the range narrows to
        /// [0,1) on locura.
        /// </summary>
        private float TiempoEntreCambioDeDecision
        {
            get
            {
                float timeMinimo = 4;
                float timeAleatorio = 9;

                switch (dBase.Dificultad)
                {
                    case cDificultad.muyFacil:
                        timeMinimo = 2;
                        timeAleatorio = 9;
                        break;
                    case cDificultad.facil:
                        timeMinimo = 2;
                        timeAleatorio = 5;
                        break;
                    case cDificultad.normal:
                        timeMinimo = 0;
                        timeAleatorio = 3;
                        break;
                    case cDificultad.dificil:
                        timeMinimo = 0;
                        timeAleatorio = 2;
                        break;
                    case cDificultad.locura:
                        timeMinimo = 0;
                        timeAleatorio = 1;
                        break;
                }

                return timeMinimo + (timeAleatorio * (float)dBase.random.NextDouble());
            }
        }

        /// <summary>
        /// Tomar un nuevo estado en base a la probabilidad de que la IA se decante por los ataques o por otro tipo de estado
        /// </summary>
        /// <returns></returns>
        public cAvatar.cEstados GetNuevoGolpeAleatorio()
        {
            // The value 50 stays in force when the difficulty matches no case; Next(0,100) yields
            // 0..99, so 70 means 70 of the 100 outcomes attack.
            int probabilidadDeAtaque = 50;           

            switch (dBase.Dificultad)
            {
                case cDificultad.muyFacil:
                    probabilidadDeAtaque = 50;
                    break;
                case cDificultad.facil:
                    probabilidadDeAtaque = 60;
                    break;
                case cDificultad.normal:
                    probabilidadDeAtaque = 70;
                    break;
                case cDificultad.dificil:
                    probabilidadDeAtaque = 80;
                    break;
                case cDificultad.locura:
                    probabilidadDeAtaque = 90;
                    break;
            }

            if (dBase.random.Next(0, 100) < probabilidadDeAtaque) //Atacar
            {
                //Tomar el estado de golpeo aleatorio
                float ataqueAleatorio = dBase.random.Next(0, 80);
                // Next(0,80) yields 0..79, split into eight bands of ten, so each attack is
                // equally likely at 1 in 8; for example 45 lands in the <50 band,
                // diagonalIzquierdaAbajoIda. Guard and block states are never returned here.
                if (ataqueAleatorio < 10)
                {
                    return cAvatar.cEstados.circularIzquierdaIda;
                }
                else if (ataqueAleatorio < 20)
                {
                    return cAvatar.cEstados.circularDerechaIda;
                }
                else if (ataqueAleatorio < 30)
                {
                    return cAvatar.cEstados.diagonalIzquierdaArribaIda;
                }
                else if (ataqueAleatorio < 40)
                {
                    return cAvatar.cEstados.diagonalDerechaArribaIda;
                }
                else if (ataqueAleatorio < 50)
                {
                    return cAvatar.cEstados.diagonalIzquierdaAbajoIda;
                }
                else if (ataqueAleatorio < 60)
                {
                    return cAvatar.cEstados.diagonalDerechaAbajoIda;
                }
                else if (ataqueAleatorio < 70)
                {
                    return cAvatar.cEstados.ganchoDerechaIda;
                }
                else 
                {
                    return cAvatar.cEstados.punetazoRapidoIda;
                }                
            }
            else //No Atacar
            {
                // A failed attack roll returns nulo, so even a forced strike can come back as
                // nulo.
                return cAvatar.cEstados.nulo;
            }
        }

        /// <summary>
        /// Tomar nuevo estado teiendo en cuenta el forzado de nuevo ataque para los casos en que el
        /// arte marcial gira de 180 grados y debiera atacar si o si
        /// </summary>
        /// <param name="estadoOponente"></param>
        /// <param name="forzarNuevoGolpeSiSePuede"></param>
        /// <returns></returns>
        public cAvatar.cEstados GetNuevoEstado(cAvatar.cEstados estadoOponente, bool forzarNuevoGolpeSiSePuede)
        {
            // A decision happens when the countdown has reached zero or a strike is forced, and
            // forcing skips the countdown entirely.
            if (temporizadorEntreCambiosIA.GetZero() || forzarNuevoGolpeSiSePuede)
            {
                // Reloaded before choosing, so the next ordinary decision waits a fresh random
                // delay even after a forced one.
                temporizadorEntreCambiosIA.ActualTime = TiempoEntreCambioDeDecision;

                if (forzarNuevoGolpeSiSePuede)
                {
                    // The forced path uses only the difficulty-based attack odds and ignores both
                    // the weight table and estadoOponente.
                    return GetNuevoGolpeAleatorio();
                }
                else
                {                    
                    // The choice between the intelligent and the weighted random method is rolled
                    // again at every decision.
                    if (dBase.random.Next(0, 100) < ProbabilidadInteligencia)
                    {
                        return GetNuevoEstadoInteligente(estadoOponente);
                    }
                    else
                    {
                        return GetNuevoEstadoAleatorio(estadoOponente);
                    }
                }
             }

            // Elapsed time is subtracted only on calls that make no decision; the call that
            // reloads the timer does not also advance it.
            temporizadorEntreCambiosIA.Update(dBase.GameTime);

            return cAvatar.cEstados.nulo;
        }

        /// <summary>
        /// La parte inteligente de la decisión se basa en observar la animación del oponente y en caso de estar atacando
        /// ciertas probabilidades de defenderse y por tanto devolver defensa use o si no es posible el esquiveNecesario,
        /// o por el contrario, si el oponente no esta atacando, probabilidad de atacar, pudiendo elegir el ataque aleatoriamente
        /// entre las posibilidades que el jugador tiene o por el contrario, siguiendo ciertas reglas, eligiendo la más barata para 
        /// la propia iA o para la del oponente, o por conseguir marca, o buscar la antes o algún defecto del oponente, o lo que se 
        /// considere oportuno
        /// </summary>
        /// <param name="estadoOponente"></param>
        /// <returns></returns>
        public virtual cAvatar.cEstados GetNuevoEstadoInteligente(cAvatar.cEstados estadoOponente)
        {
            // The base version repeats the last state drawn by GetNuevoEstadoAleatorio, or nulo
            // before any draw; both shown subclasses replace it with a constant nulo.
            return ultimoEstadoDevuelto;
        }

        /// <summary>
        /// A parte el método aleatorio, servirá para comprobar que funciona, y también para hacer pruebas rápidas en una nueva ia
        /// </summary>
        /// <param name="estadoOponente"></param>
        /// <returns></returns>
        public cAvatar.cEstados GetNuevoEstadoAleatorio(cAvatar.cEstados estadoOponente)
        {            
            // eleccion in [0, sumaProbabilidades) is matched against running totals. For
            // cIALuchadora the total is 530, so eleccion 55 passes guardia (40) and
            // bloqueoAbajoIda (50) and stops at bloqueoArribaIda (60).
            int eleccion = dBase.random.Next(0, sumaProbabilidades);
            int suma = 0;

            for (int i = 0; i < listaProbabilidades.Count; i++)
            {
                suma += listaProbabilidades[i];
                // The strict < gives each state exactly as many eleccion values as its weight, so
                // a weight of 0 is never picked.
                if (eleccion < suma)
                {
                    // Remembered so that the base GetNuevoEstadoInteligente can return it.
                    ultimoEstadoDevuelto = listaEstadosAsociados[i];
                    return ultimoEstadoDevuelto;
                }
            }

            // Reached only with an empty table: Next(0,0) returns 0, the loop never runs, and the
            // previous state (initially nulo) is returned.
            return ultimoEstadoDevuelto;
        }
    }

    /// <summary>
    /// Profile that favours the four diagonal attacks at 80 of 530 each (about 15%), against 10
    /// each for the two blocks.
    /// </summary>
    public class cIALuchadora : cIAGenerica
    {
        public cIALuchadora(cBase dBase) : base(dBase)
        {
            NombreIA = "LUCHADORA";
        }

        protected override void DefinirProbabilidades()
        {
            NuevaProbabilidad(cAvatar.cEstados.guardia, 40);
            NuevaProbabilidad(cAvatar.cEstados.bloqueoAbajoIda, 10);
            NuevaProbabilidad(cAvatar.cEstados.bloqueoArribaIda, 10);
            NuevaProbabilidad(cAvatar.cEstados.circularIzquierdaIda, 40);
            NuevaProbabilidad(cAvatar.cEstados.circularDerechaIda, 40);
            NuevaProbabilidad(cAvatar.cEstados.diagonalIzquierdaArribaIda, 80);
            NuevaProbabilidad(cAvatar.cEstados.diagonalDerechaArribaIda, 80);
            NuevaProbabilidad(cAvatar.cEstados.diagonalIzquierdaAbajoIda, 80);
            NuevaProbabilidad(cAvatar.cEstados.diagonalDerechaAbajoIda, 80);
            NuevaProbabilidad(cAvatar.cEstados.ganchoDerechaIda, 30);
            NuevaProbabilidad(cAvatar.cEstados.punetazoRapidoIda, 40);
        }

        public override cAvatar.cEstados GetNuevoEstadoInteligente(cAvatar.cEstados estadoOponente)
        {
            return cAvatar.cEstados.nulo;
        }
    }

    /// <summary>
    /// Uniform profile: eleven states at 40 each, a total of 440, so each is drawn 1 time in 11.
    /// </summary>
    public class cIAIntermedia : cIAGenerica
    {
        public cIAIntermedia(cBase dBase) : base(dBase)
        {
            NombreIA = "INTERMEDIA";
        }

        protected override void DefinirProbabilidades()
        {
            NuevaProbabilidad(cAvatar.cEstados.guardia, 40);
            NuevaProbabilidad(cAvatar.cEstados.bloqueoAbajoIda, 40);
            NuevaProbabilidad(cAvatar.cEstados.bloqueoArribaIda, 40);
            NuevaProbabilidad(cAvatar.cEstados.circularIzquierdaIda, 40);
            NuevaProbabilidad(cAvatar.cEstados.circularDerechaIda, 40);
            NuevaProbabilidad(cAvatar.cEstados.diagonalIzquierdaArribaIda, 40);
            NuevaProbabilidad(cAvatar.cEstados.diagonalDerechaArribaIda, 40);
            NuevaProbabilidad(cAvatar.cEstados.diagonalIzquierdaAbajoIda, 40);
            NuevaProbabilidad(cAvatar.cEstados.diagonalDerechaAbajoIda, 40);
            NuevaProbabilidad(cAvatar.cEstados.ganchoDerechaIda, 40);
            NuevaProbabilidad(cAvatar.cEstados.punetazoRapidoIda, 40);
        }

        public override cAvatar.cEstados GetNuevoEstadoInteligente(cAvatar.cEstados estadoOponente)
        {
            return cAvatar.cEstados.nulo;
        }
    }
}
