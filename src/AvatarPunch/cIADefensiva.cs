/*
 * A cIAGenerica variant labelled DEFENSIVA that registers avatar states with numbers through
 * NuevaProbabilidad. It gives the two blocks 60 and guard 40, against 20 or 30 for movement and
 * attack states.
 */
namespace AvatarPunch
{
    public class cIADefensiva:cIAGenerica
    {
        public cIADefensiva(cBase dBase)
            : base(dBase)
        {
            NombreIA = "DEFENSIVA";
        }

        protected override void DefinirProbabilidades()
        {
            NuevaProbabilidad(cAvatar.cEstados.guardia, 40);
            NuevaProbabilidad(cAvatar.cEstados.bloqueoAbajoIda, 60);
            NuevaProbabilidad(cAvatar.cEstados.bloqueoArribaIda, 60);
            NuevaProbabilidad(cAvatar.cEstados.circularIzquierdaIda, 30);
            NuevaProbabilidad(cAvatar.cEstados.circularDerechaIda, 30);
            NuevaProbabilidad(cAvatar.cEstados.diagonalIzquierdaArribaIda, 20);
            NuevaProbabilidad(cAvatar.cEstados.diagonalDerechaArribaIda, 20);
            NuevaProbabilidad(cAvatar.cEstados.diagonalIzquierdaAbajoIda, 20);
            NuevaProbabilidad(cAvatar.cEstados.diagonalDerechaAbajoIda, 20);
            NuevaProbabilidad(cAvatar.cEstados.ganchoDerechaIda, 20);
            NuevaProbabilidad(cAvatar.cEstados.punetazoRapidoIda, 20);
        }

        /// <summary>
        /// Ignores the opponent's state and returns cEstados.nulo every time.
        /// </summary>
        public override cAvatar.cEstados GetNuevoEstadoInteligente(cAvatar.cEstados estadoOponente)
        {
            return cAvatar.cEstados.nulo;
        }
    }
}
