/*
 * Defines a fighter AI profile on top of cIAGenerica: the constructor sets its display name, and
 * DefinirProbabilidades gives a weight to each avatar state through NuevaProbabilidad.
 */
namespace AvatarPunch
{
    public class cIALuchadoraExtrema : cIAGenerica
    {
        public cIALuchadoraExtrema(cBase dBase)
            :base(dBase)        
        {
            this.NombreIA = "LUCHADORA EXTREMA";     
        }             
		
        protected override void DefinirProbabilidades()
        {
            // Guard is weighted 40, both blocks 0 and every attack 80, so each attack carries
            // twice the guard's weight and the blocks carry none.
            this.NuevaProbabilidad(cAvatar.cEstados.guardia, 40);
            this.NuevaProbabilidad(cAvatar.cEstados.bloqueoAbajoIda, 0);
            this.NuevaProbabilidad(cAvatar.cEstados.bloqueoArribaIda, 0);

            this.NuevaProbabilidad(cAvatar.cEstados.circularIzquierdaIda, 80);
            this.NuevaProbabilidad(cAvatar.cEstados.circularDerechaIda, 80);
            this.NuevaProbabilidad(cAvatar.cEstados.diagonalIzquierdaArribaIda, 80);
            this.NuevaProbabilidad(cAvatar.cEstados.diagonalDerechaArribaIda, 80);
            this.NuevaProbabilidad(cAvatar.cEstados.diagonalIzquierdaAbajoIda, 80);
            this.NuevaProbabilidad(cAvatar.cEstados.diagonalDerechaAbajoIda, 80);
            this.NuevaProbabilidad(cAvatar.cEstados.ganchoDerechaIda, 80);
            this.NuevaProbabilidad(cAvatar.cEstados.punetazoRapidoIda, 80);
        }

        /// <summary>
        /// Ignores the opponent's state and always returns nulo.
        /// </summary>
        public override cAvatar.cEstados GetNuevoEstadoInteligente(cAvatar.cEstados estadoOponente)
        {            
            return cAvatar.cEstados.nulo;
        }
        
        
    }
    
}
