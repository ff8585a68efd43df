/*
 * Drives one boxer of a two-fighter match: per-frame input, a state machine of fighting
 * animations, hit resolution, health, dizziness, falls, round changes, rendering and the HUD bars.
 * Each frame UpdateMovement gathers a command from one of four gamepad layouts or from an AI
 * profile and reduces it to a direction vector plus a defence flag. UpdateAnimations then turns
 * that command into state changes through IrAEstado. Whenever a transition waits for the current
 * animation to end, IrAEstado asks the opposing instance's ComprobarHostiazoEnContrario to resolve
 * the attack that was just wound up; that call cuts the defender's health, credits the attacker's
 * score and power, and may lock the attacker out after a miss. The two instances share state
 * through AvatarContrario and the global dBase context, so both must be linked before updating.
 * GenerateShadow must run before Draw, because Draw restores the world matrix that the shadow pass
 * saved.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using cTipoPartida = AvatarPunch.AvatarPunch.cTipoPartida;
using cEstadosJuego = AvatarPunch.AvatarPunch.cEstadosJuego;

namespace AvatarPunch
{
    /// <summary>
    /// One fighter. Two instances run side by side, linked through AvatarContrario. unPlayer picks
    /// the renderer, the HUD side and the input source; the second fighter uses an AI profile
    /// unless dBase.DosJugadores is set. Nearly every method reads or writes the opponent, so
    /// neither instance works alone.
    /// </summary>
    public class cAvatar
    {
        /// <summary>
        /// Fighting states. Most moves come in pairs: UpdateAnimations follows an Ida state with
        /// its Vuelta state once the Ida animation ends, and the Bucle states re-enter themselves
        /// while their input holds. The last three states sequence a round change. nulo has no case
        /// in UpdateAnimations, so a fighter put into it stays idle.
        /// </summary>
        public enum cEstados { guardia, cabezaIzquierda, cabezaDerecha, cabezaArriba, cabezaAtras, abdomenIzquierda, abdomenDerecha,
                               pajaritosIda, pajaritosBucle, pajaritosVuelta, caerse, quedarseEnSuelo, levantarse, antesDeComenzarLucha,
                               comenzarLucha1, comenzarLucha2, comenzarLucha3, esquivaIzquierdaIda, esquivaIzquierdaVuelta, esquivaDerechaIda,
                               esquivaDerechaVuelta, bloqueoAbajoIda, bloqueoAbajoVuelta, bloqueoAbajoBucle, bloqueoArribaIda, bloqueoArribaVuelta,
                               bloqueoArribaBucle, circularIzquierdaIda, circularIzquierdaVuelta, circularDerechaIda, circularDerechaVuelta,
                               diagonalIzquierdaArribaIda, diagonalIzquierdaArribaVuelta, diagonalDerechaArribaIda, diagonalDerechaArribaVuelta,
                               diagonalIzquierdaAbajoIda, diagonalIzquierdaAbajoVuelta, diagonalDerechaAbajoIda, diagonalDerechaAbajoVuelta,
                               ganchoDerechaIda, ganchoDerechaVuelta, punetazoRapidoIda, punetazoRapidoVuelta, contraataqueIzquierdaIda,
                               contraataqueIzquierdaVuelta, contraataqueDerechaIda, contraataqueDerechaVuelta, victoriaIda, victoriaBucle,
                               muerteSegura, muerteSeguraCircularIzquierda, muerteSeguraCircularDerecha, muerto, nulo,haciaCambioDeRonda, cambioDeRonda, desdeCambioDeRonda}
        /// <summary>
        /// Gamepad layouts read by CapturarEsquemaControl. CambiarEsquemaControl steps through them
        /// in a ring, from A to B to C to D and back to A.
        /// </summary>
        public enum cEsquemaControl { A, B, C, D }
        /// <summary>
        /// Current state. The constructor starts in the pre-fight hold, which UpdateAnimations
        /// leaves only after the round banner has faded out.
        /// </summary>
        private cEstados estado = cEstados.antesDeComenzarLucha;
        /// <summary>
        /// Passed as the second argument of ComprobarAnimacionPorInput after attacks and counters.
        /// While true, a block or dodge requested during an attack waits for the attack animation
        /// to end instead of cutting it short.
        /// </summary>
        private bool irABloqueoSoloSiAtaqueHaTerminado = true;
        /// <summary>
        /// Shared game context. Input state, sounds, timers, the random source, game mode flags and
        /// the first player's camera all come from here.
        /// </summary>
        private cBase dBase = null;
        /// <summary>
        /// world places this fighter, and view and projection form its camera. Both fighters render
        /// with the first player's pair, so only that instance's view is used for drawing.
        /// </summary>
        private Matrix world;
        private Matrix view;
        private Matrix projection;
        /// <summary>
        /// Scratch values for CreatePrincipalWorld, which rebuilds the basis of world from
        /// avatarForward on every frame.
        /// </summary>
        private Vector3 avatarForward = Vector3.Zero;
        private Vector3 translate = Vector3.Zero;
        /// <summary>
        /// State entered once the pre-fight banner has faded. The antesDeComenzarLucha case hands
        /// control to it.
        /// </summary>
        private cEstados estadoComenzarLuchaActual = cEstados.comenzarLucha1;
        /// <summary>
        /// escalaAvatar scales the avatar and is also the smallest size the dizzy birds shrink to.
        /// HandleCameraInputPrincipal overwrites the camera heights and distance according to the
        /// camera mode.
        /// </summary>
        private float escalaAvatar = 5f;
        private float alturaAvatar = -0.22f;
        private float alturaCamera = 2f;
        private float alturaObjetivoCamera = 4;
        private float cameraDistance = 9.0f;
        /// <summary>
        /// Bounds, in degrees, for the first player's free camera orbit. GetRadians converts them,
        /// and the camera starts at the right-hand bound.
        /// </summary>
        private float limiteIzquierdaCameraRotation = 60f;
        private float limiteDerechaCameraRotation = 120f;
        /// <summary>
        /// Zoom range enforced in the normal and victory camera modes. The split or special camera
        /// uses a fixed 13, which is outside this range.
        /// </summary>
        private const float CameraMaxDistance = 9.0f;
        private const float CameraMinDistance = 6.0f;
        /// <summary>
        /// leftThumbStick holds the resolved command rather than raw stick data. The AI writes
        /// synthetic vectors, scheme D writes vectors from buttons, and ComprobarAnimacionPorInput
        /// reads only the signs of X and Y. rightThumbStick.X rotates the first player's camera.
        /// </summary>
        private Vector2 leftThumbStick = Vector2.Zero;
        private Vector2 rightThumbStick = Vector2.Zero;
        /// <summary>
        /// One-frame request to fire the super punch. GestionarActivacionSuperPoder consumes it and
        /// clears it whether or not the punch fired.
        /// </summary>
        private bool intentarLanzarSuperPoder = false;
        /// <summary>
        /// Zoom inputs for HandleCameraInputPrincipal. A full left value moves the camera 0.5
        /// further out per frame and a full right value 0.5 closer in, before clamping.
        /// </summary>
        private float valorTriggerIzquierdo = 0;
        private float valorTriggerDerecho = 0;
        /// <summary>
        /// Chooses between the defence table and the attack table in ComprobarAnimacionPorInput. It
        /// must stay set for the block and dodge loops to continue.
        /// </summary>
        private bool defensaSeleccionada = false;
        /// <summary>
        /// Index into dBase.ListaTexturasBarraVida, running from 0 at full health to 20 at none.
        /// </summary>
        private int indexBarraVida = 0;
        /// <summary>
        /// Camera-angle fade factor computed for the first player in HandleCameraInputPrincipal. In
        /// the normal camera it stays between 0.2 and 1.
        /// </summary>
        public float Fading = 1f;
        /// <summary>
        /// Health bar background and its scale pulse. The pulse restarts whenever health changes.
        /// </summary>
        private cSpline splineBarraVida = null;
        private cObject2D fondoBarraVida = null;
        /// <summary>
        /// Rounds won. They are shown as "N Win", and only in TwoPlayers games.
        /// </summary>
        private int numRondasGanadas = 0;
        private cTextWriter marcadorRondasGanadas = null;
        /// <summary>
        /// Power bar background and its scale pulse. The pulse keeps restarting while the bar is
        /// full.
        /// </summary>
        private cSpline splineBarraPoder = null;
        private cObject2D fondoBarraPoder = null;
        private Vector3 cameraPosition;
        /// <summary>
        /// Normalised change of AvatarPosition during the last frame in which the fighter moved. It
        /// keeps its previous value on frames without movement.
        /// </summary>
        private Vector3 direction = Vector3.Zero;
        /// <summary>
        /// The defender's ComprobarHostiazoEnContrario sets this on the attacker when a punch
        /// misses. The AI receives it once through GetNuevoEstado, and it is cleared right after.
        /// </summary>
        public bool ForzarNuevoGolpeSiSePuede = false;
        /// <summary>
        /// BloquearPorPausa sets this to skip exactly one UpdateMovement. That call clears it at
        /// its end, so it must be set again on each frame the pause lasts.
        /// </summary>
        private bool todoBloqueadoPorPausa = false;
        /// <summary>
        /// Dizzy birds: the per-millisecond rate at which their scale and height change, plus their
        /// current scale and their height above the head. They sink toward the head while the
        /// fighter is dizzy, and otherwise rise and grow to 22.
        /// </summary>
        private float velocidadBajadaSubidaPajaritos = 0.04f;
        private float escalaPajaritos = 9.0f;
        private float posicionPajaritos = 20f;
        /// <summary>
        /// cameraArc tilts the orbit around X and is fixed at π/10. cameraRotation is the orbit
        /// angle around Y, in radians.
        /// </summary>
        private float cameraArc;
        private float cameraRotation;
        /// <summary>
        /// Renderer world saved by GenerateShadow before it multiplies in the shadow matrix. Draw
        /// restores it.
        /// </summary>
        private Matrix worldBeforeShadow;
        /// <summary>
        /// True for the first fighter. The second fighter reads the second gamepad when
        /// dBase.DosJugadores is set, and uses an AI profile otherwise.
        /// </summary>
        private bool unPlayer = true;
        /// <summary>
        /// vidaActual is health, from 0 to 100. vidaAnterior is the value at the last sample taken
        /// by RegistarDiferencialesVida. vidaAnteriorParaResaltarBarra is the value the health bar
        /// pulse last reacted to.
        /// </summary>
        private int vidaActual = 100;
        private int vidaAnterior = 100;
        private int vidaAnteriorParaResaltarBarra = 100;
        /// <summary>
        /// The constructor chooses the renderer by player. bonesWorldSpace holds one world matrix
        /// per avatar bone, and CalcularWorld refills it from the animation manager's pose.
        /// </summary>
        private cAvatarRenderer avatarRendererJugando;
        private List<Matrix> bonesWorldSpace;
        private cManejadorAnimacionesAvatar manejadorAnimaciones;
        /// <summary>
        /// payaso is the clown head drawn in place of the second fighter in solo FreeStyle. The
        /// gloves are drawn on the hand bones.
        /// </summary>
        private Entity payaso;
        private Entity guanteIzquierda;
        private Entity guanteDerecha;
        /// <summary>
        /// Super punch charge, from 0 to 100. The opponent's DecrementarVida fills it, and
        /// GestionarActivacionSuperPoder empties it when the punch fires.
        /// </summary>
        private int poderSuperHostia = 0;
        /// <summary>
        /// Particle systems for the super punch trail on each glove, and for the question mark
        /// shown while the fighter is in shock.
        /// </summary>
        private cSuperHostias superHostiasGuanteIzquierda;
        private cSuperHostias superHostiasGuanteDerecha;
        private cInterrogante interrogante;
        private float rotacionPajaritos = 0;
        private Entity pajaritos;
        private Matrix worldPajaritos;
        /// <summary>
        /// World positions of the hands from the latest CalcularWorld. The opponent reads them to
        /// place hit particles.
        /// </summary>
        private Vector3 PosicionGuanteIzquierdo = Vector3.Zero;
        private Vector3 PosicionGuanteDerecho = Vector3.Zero;
        /// <summary>
        /// The other fighter. It must be assigned before UpdateMovement runs, because it is
        /// dereferenced without checks on every frame.
        /// </summary>
        public cAvatar AvatarContrario = null;
        /// <summary>
        /// True while the fighter is dizzy. ComprobarAnimacionPorInput sets it;
        /// GestionarSalidaDePajaritos or a fall clears it.
        /// </summary>
        private bool avatarApajarado = false;
        /// <summary>
        /// Ring buffer of health lost per sample. RegistarDiferencialesVida writes one slot per
        /// interval, so the buffer holds the losses of the last 20 samples.
        /// AvatarApajaradoOEnProceso compares their sum with 40.
        /// </summary>
        private int indiceDiferencialVidaAGuardar = 0;
        private const int NUM_DIFERENCIALES_VIDA_A_GUARDAR = 20;
        private int[] listaDiferencialesVida = new int[NUM_DIFERENCIALES_VIDA_A_GUARDAR];
        /// <summary>
        /// Timers that are re-armed by setting ActualTime and tested with GetZero. While
        /// TemporizadorSinPoderGolpear is not at zero, the fighter's commands are cleared and it is
        /// sent to guard. TemporizadorEnShock controls the question mark.
        /// </summary>
        private cTimer temporizadorEntreCapturasDeDiferencialDeVida = new cTimer();
        private cTimer TemporizadorSinPoderGolpear = new cTimer();
        private cTimer TemporizadorEnShock = new cTimer();
        private cTimer temporizadorAntesDeQuitarFondoRonda = new cTimer();
        private cTimer temporizadorParaSiguienteRonda = new cTimer();
        /// <summary>
        /// AI profiles, filled only for the second fighter. UpdateAvatarMovementEnemigo consults
        /// IAActual, and AsignarNuevaIAAleatoria swaps it on each reset.
        /// </summary>
        private List<cIAGenerica> listaIAs = new List<cIAGenerica>();
        private cIAGenerica IAActual = null;
        /// <summary>
        /// The button-mashing counters must reach these values before the fighter can leave the
        /// floor or the dizzy state.
        /// </summary>
        private const int MINIMO_PARA_SALIR_DE_CAIDA = 1000;
        private const int MINIMO_PARA_SALIR_DE_PAJARITOS = 1000;
        private float contadorParaSalirDePajaritos = 0;
        private cTimer temporizadorAntesDeVolverDePajaritosIA = new cTimer();
        /// <summary>
        /// Finishing blows are allowed only after the defender has fallen at least this many times.
        /// </summary>
        private const int CAIDAS_NECESARIAS_PARA_MUERTE_SEGURA = 1;
        /// <summary>
        /// The AI's delay before getting up, the counter and speed for human get-up presses, and
        /// the fall count that slows both.
        /// </summary>
        private cTimer temporizadorAntesDeSalirDeCaidaIA = new cTimer();
        private float contadorParaSalirDeCaida = 0;
        private float velocidadParaSalirDeCaida = 4;
        private int numVecesCaido = 0;
        /// <summary>
        /// Countdown shown while the fighter is on the floor. When it reaches zero, the fighter
        /// dies.
        /// </summary>
        private cTimer temporizadorAntesDeMorirDefinitivamente = new cTimer();
        /// <summary>
        /// Hits and perfects this fighter has landed. The opponent's DecrementarVida and
        /// ComprobarPerfect write them, and GetScore turns them into points.
        /// </summary>
        public int Registro_NumGolpesDebilesRealizados = 0;
        public int Registro_NumGolpesMediosRealizados = 0;
        public int Registro_NumGolpesFuertesRealizados = 0;
        public int Registro_NumFatalitiesRealizados = 0;
        public int Registro_PerfectsConseguidos = 0;
        private string textoResumen = "";

        /// <summary>
        /// Active gamepad layout. It is D unless CambiarEsquemaControl changes it.
        /// </summary>
        public cEsquemaControl EsquemaControl = cEsquemaControl.D;

        /// <summary>
        /// Builds the fighter. It picks the renderer by player and sets up the camera, the
        /// animation manager, the clown head, the birds, the gloves and the particle systems. It
        /// places the HUD bars on the left for the first fighter and on the right for the second,
        /// and only the second fighter loads AI profiles.
        /// </summary>
        public cAvatar(cBase dBase, List<Entity> scene, cSoundManager soundManager, List<ParticleSystem3D> listaParticulas, bool unPlayer)
        {
            this.dBase = dBase;
            this.unPlayer = unPlayer;
            if (this.unPlayer)
                avatarRendererJugando = dBase.AvatarRendererPrimerJugador;
            else
                avatarRendererJugando = dBase.AvatarRendererSegundoJugador;

            // The camera orbit starts tilted by π/10 around X and sits at the 120° right-hand
            // limit around Y.
            this.cameraArc = MathHelper.Pi / 10f;
            this.cameraRotation = GetRadians(limiteDerechaCameraRotation);

            // 45° field of view, using the viewport aspect ratio and a depth range of 0.1 to
            // 10000.
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), dBase.game.GraphicsDevice.Viewport.AspectRatio, 0.1f, 10000.0f);
            world = Matrix.Identity;

            // Filled with identity matrices so that every bone index exists before the first
            // CalcularWorld writes into it.
            this.bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                this.bonesWorldSpace.Add(Matrix.Identity);

            // Name given to the animation manager; it differs per player.
            string nombre = "Principal";
            if (!unPlayer)
                nombre = "Enemigo";
            manejadorAnimaciones = new cManejadorAnimacionesAvatar(dBase, nombre);
            manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.guardia, false, 1);

            // The clown head loads its six reaction animations by name, and
            // ComprobarHostiazoEnContrario switches between them in FreeStyle. AutoLocalWorld is
            // off because CreateIAWorld sets LocalWorld itself.
            payaso = new Entity(dBase, null, "payaso", cTipoRender.skinned, "NO_TEXTURA");
            payaso.AddAnimationToDictionary("cabezaArriba");
            payaso.AddAnimationToDictionary("cabezaAtras");
            payaso.AddAnimationToDictionary("cabezaMuyAtras");
            payaso.AddAnimationToDictionary("cabezaIzquierda");
            payaso.AddAnimationToDictionary("cabezaDerecha");
            payaso.AddAnimationToDictionary("abdomen");
            payaso.PasarAAnimacion("cabezaArriba");
            payaso.AutoLocalWorld = false;

            // The birds and the gloves also get their LocalWorld from CalcularWorld on each frame,
            // so automatic placement is off for them.
            pajaritos = new Entity(dBase, null, "pajarito", cTipoRender.normalNoCulled, "NO_TEXTURA");
            pajaritos.AutoLocalWorld = false;

            guanteIzquierda = new Entity(dBase, null, "guanteIzquierda", cTipoRender.normal, "NO_TEXTURA");
            guanteIzquierda.AutoLocalWorld = false;
            guanteDerecha = new Entity(dBase, null, "guanteDerecha", cTipoRender.normal, "NO_TEXTURA");
            guanteDerecha.AutoLocalWorld = false;

            superHostiasGuanteIzquierda = new cSuperHostias(dBase, null);
            superHostiasGuanteDerecha = new cSuperHostias(dBase, null);

            interrogante = new cInterrogante(dBase, null);

            // Both branches below replace these defaults.
            Vector2 posBarraVida = new Vector2(312f, -100f);
            Vector2 posBarraPoder = new Vector2(312f, -100f);
            Vector2 pos2dRondasGanadas = new Vector2(112f, -100f);
            splineBarraVida = new cSpline(dBase);
            // Second fighter: its HUD goes on the right and its AI profiles are loaded, even if a
            // second human ends up controlling it.
            if (!unPlayer)
            {
                posBarraVida = new Vector2(712f, -100f);
                posBarraPoder = new Vector2(797f, -125f);
                pos2dRondasGanadas = new Vector2(612f, -125f);
                LoadIAs();
            }
            else
            {
                posBarraVida = new Vector2(312f, -100f);
                posBarraPoder = new Vector2(227f, -125f);
                pos2dRondasGanadas = new Vector2(372f, -125f);
            }

            // Rounds-won label. It becomes visible only in TwoPlayers, after ResetAvatar.
            marcadorRondasGanadas = new cTextWriter(dBase);
            marcadorRondasGanadas.Position2D = pos2dRondasGanadas;
            marcadorRondasGanadas.Texto = numRondasGanadas.ToString() + " Win";
            marcadorRondasGanadas.Size = 22f;

            // Health bar pulse over five sizes: rest at 300×37.5, swell to 1.25×, back to rest,
            // dip to 0.9×, back to rest. GetActualPoint2D of this spline becomes the bar's scale.
            splineBarraVida.AddPoint2D(new Vector2(300f, 37.5f), false);
            splineBarraVida.AddPoint2D(1.25f * new Vector2(300f, 37.5f), false);
            splineBarraVida.AddPoint2D(new Vector2(300f, 37.5f), false);
            splineBarraVida.AddPoint2D(0.9f * new Vector2(300f, 37.5f), false);
            splineBarraVida.AddPoint2D(new Vector2(300f, 37.5f), true);
            fondoBarraVida = new cObject2D(dBase, "fondoBarraDeVida_1", posBarraVida, new Vector2(300f, 37.5f));

            splineBarraPoder = new cSpline(dBase);
            // Power bar pulse with the same pattern at 0.6× of 200×37.5. Rest is 120×22.5, the
            // peak at 0.75× is 150×28.125, and the dip at 0.54× is 108×20.25.
            splineBarraPoder.AddPoint2D(0.6f * new Vector2(200f, 37.5f), false);
            splineBarraPoder.AddPoint2D(0.75f * new Vector2(200f, 37.5f), false);
            splineBarraPoder.AddPoint2D(0.6f * new Vector2(200f, 37.5f), false);
            splineBarraPoder.AddPoint2D(0.54f * new Vector2(200f, 37.5f), false);
            splineBarraPoder.AddPoint2D(0.6f * new Vector2(200f, 37.5f), true);
            // Reuses the health bar background texture, tinted light pink.
            fondoBarraPoder = new cObject2D(dBase, "fondoBarraDeVida_1", posBarraPoder, 0.6f * new Vector2(200f, 37.5f));
            fondoBarraPoder.DiffuseColor = Color.LightPink.ToVector3();

            for (int i = 0; i < NUM_DIFERENCIALES_VIDA_A_GUARDAR; i++)
                listaDiferencialesVida[i] = 0;
        }

        /// <summary>
        /// Four AI profiles. The first one is active until the first ResetAvatar picks one at
        /// random.
        /// </summary>
        private void LoadIAs()
        {
            listaIAs.Add(new cIALuchadora(dBase));
            listaIAs.Add(new cIADefensiva(dBase));
            listaIAs.Add(new cIAIntermedia(dBase));
            listaIAs.Add(new cIALuchadoraExtrema(dBase));

            IAActual = listaIAs[0];
        }

        private void HandleCameraInputEnemigo()
        {

        }

        /// <summary>
        /// AI counterpart of input capture. When the fighter is not locked out, it always asks for
        /// the super punch, which fires only when the bar is full. It then asks the AI for a state
        /// based on the opponent's state, and encodes that state as the same stick-plus-defence
        /// command a human produces, so ComprobarAnimacionPorInput decodes it like any other input.
        /// </summary>
        private void UpdateAvatarMovementEnemigo()
        {
            if (TemporizadorSinPoderGolpear.GetZero() == true)
            {
                intentarLanzarSuperPoder = true;
                GestionarActivacionSuperPoder();
                // Guard is the fallback when the AI is not consulted, and it clears the command.
                cEstados nuevoEstado = cEstados.guardia;
                // The bot only attacks while the rival is still standing, and never in FreeStyle
                // mode.
                if (AvatarContrario.Muriendo == false && dBase.TipoPartida != cTipoPartida.FreeStyle) // Si el otro jugador está entero, entonces el bot puede devolver golpes
                    nuevoEstado = IAActual.GetNuevoEstado(AvatarContrario.GetEstado(), ForzarNuevoGolpeSiSePuede);
                ForzarNuevoGolpeSiSePuede = false;
                switch (nuevoEstado)
                {
                    // nulo leaves the previous command untouched, so the last request is repeated.
                    case cEstados.nulo:
                        break;

                    case cEstados.guardia:
                        leftThumbStick = Vector2.Zero;
                        defensaSeleccionada = false;
                        break;
                    // Dodges and circular punches share a horizontal vector and differ only in the
                    // defence flag. Blocks, the hook and the quick punch share a vertical one.
                    // Only signs matter, so the 0.5 diagonals decode the same way as the ±1 ones.
                    case cEstados.esquivaIzquierdaIda:
                        leftThumbStick = -Vector2.UnitX;
                        defensaSeleccionada = true;
                        break;
                    case cEstados.esquivaDerechaIda:
                        leftThumbStick = Vector2.UnitX;
                        defensaSeleccionada = true;
                        break;
                    case cEstados.bloqueoAbajoIda:
                        leftThumbStick = -Vector2.UnitY;
                        defensaSeleccionada = true;
                        break;
                    case cEstados.bloqueoArribaIda:
                        leftThumbStick = Vector2.UnitY;
                        defensaSeleccionada = true;
                        break;
                    case cEstados.circularIzquierdaIda:
                        leftThumbStick = -Vector2.UnitX;
                        defensaSeleccionada = false;
                        break;
                    case cEstados.circularDerechaIda:
                        leftThumbStick = Vector2.UnitX;
                        defensaSeleccionada = false;
                        break;
                    case cEstados.diagonalIzquierdaArribaIda:
                        leftThumbStick.X = -0.5f;
                        leftThumbStick.Y = 0.5f;
                        defensaSeleccionada = false;
                        break;
                    case cEstados.diagonalDerechaArribaIda:
                        leftThumbStick.X = 0.5f;
                        leftThumbStick.Y = 0.5f;
                        defensaSeleccionada = false;
                        break;
                    case cEstados.diagonalIzquierdaAbajoIda:
                        leftThumbStick.X = -1f;
                        leftThumbStick.Y = -1f;
                        defensaSeleccionada = false;
                        break;
                    case cEstados.diagonalDerechaAbajoIda:
                        leftThumbStick.X = 1f;
                        leftThumbStick.Y = -1f;
                        defensaSeleccionada = false;
                        break;
                    case cEstados.ganchoDerechaIda:
                        leftThumbStick = -Vector2.UnitY;
                        defensaSeleccionada = false;
                        break;
                    case cEstados.punetazoRapidoIda:
                        leftThumbStick = Vector2.UnitY;
                        defensaSeleccionada = false;
                        break;
                }
            }
            else
            {
                // While locked out, an empty command makes the state machine pick guard.
                leftThumbStick = Vector2.Zero;
                defensaSeleccionada = false;
            }

            // Runs the same state machine as the human path.
            UpdateAnimations();
        }

        /// <summary>
        /// Places this fighter at an offset from the ring's current spline point. In the split or
        /// special camera it sits at (-4, h, -3) turned 180°; in the side view it sits at (-4, h,
        /// 0) turned 270°. Both fighters are later drawn with the first player's camera.
        /// </summary>
        private void CreateIAWorld()
        {
            if (dBase.CameraEspecial == true || dBase.DosJugadores == true)
            {
                world = Matrix.CreateScale(escalaAvatar) *
                        Matrix.CreateRotationY(MathHelper.ToRadians(180f)) *
                        Matrix.CreateTranslation(new Vector3(-4f, alturaAvatar, -3f) + dBase.SplineRecorridoRing.GetActualPoint());
                // The clown head model, which replaces the avatar in FreeStyle, shares the
                // fighter's translation but has its own rotation and a non-uniform scale.
                payaso.LocalWorld = Matrix.CreateRotationY(MathHelper.ToRadians(0f)) *
                        Matrix.CreateScale(new Vector3(0.02f, 0.015f, 0.02f)) *
                        Matrix.CreateTranslation(new Vector3(-4f, alturaAvatar, -3f) + dBase.SplineRecorridoRing.GetActualPoint());
            }
            else
            {
                world = Matrix.CreateScale(escalaAvatar) *
                        Matrix.CreateRotationY(MathHelper.ToRadians(270f)) * //para que esté lateral rotamos en el eje Y...
                        Matrix.CreateTranslation(new Vector3(-4f, alturaAvatar, 0f) + dBase.SplineRecorridoRing.GetActualPoint());
                payaso.LocalWorld = Matrix.CreateRotationY(MathHelper.ToRadians(90f)) *
                        Matrix.CreateScale(new Vector3(0.02f, 0.015f, 0.02f)) *
                        Matrix.CreateTranslation(new Vector3(-4f, alturaAvatar, 0f) + dBase.SplineRecorridoRing.GetActualPoint());
            }

            // Placement is passed to the renderer only once it reports Ready.
            if (avatarRendererJugando.Ready == true)
            {
                avatarRendererJugando.World = world;
                avatarRendererJugando.View = dBase.AvatarPrimerJugador.CameraView;
                avatarRendererJugando.Projection = dBase.AvatarPrimerJugador.CameraProjection;
            }
        }

        /// <summary>
        /// Refreshes the HUD from health and power. The health index is 20 times the missing
        /// fraction, truncated: 63 health gives 20 × 0.37 = 7.4, so index 7, and 0 health gives
        /// index 20.
        /// </summary>
        private void UpdateOthers()
        {
            indexBarraVida = (int)(NUM_DIFERENCIALES_VIDA_A_GUARDAR * ((100f - vidaActual) / 100f));
            if (indexBarraVida < 0)
                indexBarraVida = 0;
            if (indexBarraVida > NUM_DIFERENCIALES_VIDA_A_GUARDAR)
                indexBarraVida = NUM_DIFERENCIALES_VIDA_A_GUARDAR;

            // Any change of health, up or down, replays the pulse.
            if (vidaActual != vidaAnteriorParaResaltarBarra)
            {
                vidaAnteriorParaResaltarBarra = vidaActual;
                splineBarraVida.Restart();
            }

            fondoBarraVida.Texture = dBase.ListaTexturasBarraVida[indexBarraVida];
            // Power uses the same formula, so a full bar gives 0 and an empty one gives 20.
            int indexBarraPoder = (int)(NUM_DIFERENCIALES_VIDA_A_GUARDAR * ((100f - this.poderSuperHostia) / 100f));
            if (indexBarraPoder < 0)
                indexBarraVida = 0;
            if (indexBarraPoder > NUM_DIFERENCIALES_VIDA_A_GUARDAR)
                indexBarraVida = NUM_DIFERENCIALES_VIDA_A_GUARDAR;
            fondoBarraPoder.Texture = dBase.ListaTexturasBarraVida[indexBarraPoder];

            // The pulses advance by 9 per elapsed millisecond.
            splineBarraVida.UpdateUntilEnd(9 * dBase.GameTime.ElapsedGameTime.Milliseconds);
            fondoBarraVida.Scale = splineBarraVida.GetActualPoint2D();

            // While the super punch is ready, the power bar keeps pulsing: it restarts each time
            // the previous pulse has ended.
            if (PoderSuperHostiaActivable == true && splineBarraPoder.EndState == true)
                splineBarraPoder.Restart();
            splineBarraPoder.UpdateUntilEnd(9 * dBase.GameTime.ElapsedGameTime.Milliseconds);
            fondoBarraPoder.Scale = splineBarraPoder.GetActualPoint2D();

            payaso.UpdateAnimationUntilEnd(dBase.GameTime);

            // Once either fighter is fully dead, the HUD fades out. The power bar is otherwise
            // hidden only for the second fighter in FreeStyle.
            if (AvatarContrario.MuertoDelTodo == true || this.MuertoDelTodo == true) //sólo se entra cuando se muere el enemigo para disminuir el fading...
            {
                fondoBarraVida.DecrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                fondoBarraPoder.DecrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                marcadorRondasGanadas.DecrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
            }
            else if(unPlayer == true || this.dBase.TipoPartida != cTipoPartida.FreeStyle)
                fondoBarraPoder.IncrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
            else
                fondoBarraPoder.DecrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
        }

        /// <summary>
        /// True when the fighter is already dizzy or about to be, meaning the last 20 samples lost
        /// 40 health or more. For example, three 15-point hooks within that window add up to 45.
        /// </summary>
        private bool AvatarApajaradoOEnProceso
        {
            get { return AcumuladoGolpesSeguidos >= 40 || avatarApajarado == true; }
        }

        /// <summary>
        /// Chooses the next state from the current command. The order of priority is: a fall at
        /// zero health, dizziness, lockout to guard, the defence table, then the attack table.
        /// esperarAAnimacionTerminada makes attack and guard choices wait for the current
        /// animation. The second flag governs defence choices, and attack choices too when the
        /// first flag is false. After a hit reaction, (true, false) lets a block start at once
        /// while a punch waits.
        /// </summary>
        private void ComprobarAnimacionPorInput(bool esperarAAnimacionTerminada, bool animacionSuperBloqueanteQueHayQueEsperarPorHuevos)
        {
            // False while a hit reaction animation is still playing. In that case, without a
            // defence request, no attack branch runs and the state is left as it is.
            bool estadoValidoParaAtacar = this.EstaEnUnEstadoVulnerable == false;

            // A fall overrides everything else in this frame.
            if (ComprobacionDebeCaerPorFaltaDeVida() == true)
                return;

            if (AvatarApajaradoOEnProceso == true)
            {
                // Requested on every frame while the fighter is dizzy; it takes effect once the
                // current animation ends.
                IrAEstado(cEstados.pajaritosIda, true);
                // Runs only on the first frame of dizziness: slow motion starts, the mash counter
                // is reset, and the AI gets a wake-up delay from 2 to just under 4.
                if (this.avatarApajarado == false)
                {
                    dBase.ActivarTiempoBala(0.33f, 0.2f);
                    this.avatarApajarado = true;
                    this.contadorParaSalirDePajaritos = 0;
                    this.temporizadorAntesDeVolverDePajaritosIA.ActualTime = 2 + 2 * (float)(dBase.random.NextDouble());
                }
            }
            else
            {
                if (TemporizadorSinPoderGolpear.GetZero() == false)
                {
                    IrAEstado(cEstados.guardia, ((esperarAAnimacionTerminada == true) ? true : animacionSuperBloqueanteQueHayQueEsperarPorHuevos));
                }
                else if (defensaSeleccionada && !AvatarApajaradoOEnProceso)
                {
                    if (leftThumbStick.X < 0 && leftThumbStick.Y == 0)
                        IrAEstado(cEstados.esquivaIzquierdaIda, animacionSuperBloqueanteQueHayQueEsperarPorHuevos);
                    else if (leftThumbStick.X > 0 && leftThumbStick.Y == 0)
                        IrAEstado(cEstados.esquivaDerechaIda, animacionSuperBloqueanteQueHayQueEsperarPorHuevos);
                    else if (leftThumbStick.Y > 0)
                        IrAEstado(cEstados.bloqueoArribaIda, animacionSuperBloqueanteQueHayQueEsperarPorHuevos);
                    else if (leftThumbStick.Y < 0)
                        IrAEstado(cEstados.bloqueoAbajoIda, animacionSuperBloqueanteQueHayQueEsperarPorHuevos);
                    else
                        IrAEstado(cEstados.guardia, ((esperarAAnimacionTerminada == true) ? true : animacionSuperBloqueanteQueHayQueEsperarPorHuevos));
                }
                else if (estadoValidoParaAtacar == true && !AvatarApajaradoOEnProceso)
                {
                    if (leftThumbStick.X < 0 && leftThumbStick.Y > 0)
                        IrAEstado(cEstados.diagonalIzquierdaArribaIda, ((esperarAAnimacionTerminada == true) ? true : animacionSuperBloqueanteQueHayQueEsperarPorHuevos));
                    else if (leftThumbStick.X > 0 && leftThumbStick.Y > 0)
                        IrAEstado(cEstados.diagonalDerechaArribaIda, ((esperarAAnimacionTerminada == true) ? true : animacionSuperBloqueanteQueHayQueEsperarPorHuevos));
                    else if (leftThumbStick.X == 0 && leftThumbStick.Y > 0)
                        IrAEstado(cEstados.punetazoRapidoIda, ((esperarAAnimacionTerminada == true) ? true : animacionSuperBloqueanteQueHayQueEsperarPorHuevos));
                    else if (leftThumbStick.X == 0 && leftThumbStick.Y < 0)
                        IrAEstado(cEstados.ganchoDerechaIda, ((esperarAAnimacionTerminada == true) ? true : animacionSuperBloqueanteQueHayQueEsperarPorHuevos));
                    else if (leftThumbStick.X < 0 && leftThumbStick.Y == 0)
                        IrAEstado(cEstados.circularIzquierdaIda, ((esperarAAnimacionTerminada == true) ? true : animacionSuperBloqueanteQueHayQueEsperarPorHuevos));
                    else if (leftThumbStick.X > 0 && leftThumbStick.Y == 0)
                        IrAEstado(cEstados.circularDerechaIda, ((esperarAAnimacionTerminada == true) ? true : animacionSuperBloqueanteQueHayQueEsperarPorHuevos));
                    else if (leftThumbStick.X < 0 && leftThumbStick.Y < 0)
                        IrAEstado(cEstados.diagonalIzquierdaAbajoIda, ((esperarAAnimacionTerminada == true) ? true : animacionSuperBloqueanteQueHayQueEsperarPorHuevos));
                    else if (leftThumbStick.X > 0 && leftThumbStick.Y < 0)
                        IrAEstado(cEstados.diagonalDerechaAbajoIda, ((esperarAAnimacionTerminada == true) ? true : animacionSuperBloqueanteQueHayQueEsperarPorHuevos));
                    else
                        IrAEstado(cEstados.guardia, ((esperarAAnimacionTerminada == true) ? true : animacionSuperBloqueanteQueHayQueEsperarPorHuevos));
                }
            }
        }

        /// <summary>
        /// True only while one of the six hit reaction animations is unfinished.
        /// ComprobarAnimacionPorInput blocks new attacks during that time.
        /// </summary>
        private bool EstaEnUnEstadoVulnerable
        {
            get
            {
                if (this.manejadorAnimaciones.EndState == false)
                {
                    switch (estado)
                    {
                        case cEstados.cabezaIzquierda:
                        case cEstados.cabezaDerecha:
                        case cEstados.cabezaArriba:
                        case cEstados.cabezaAtras:
                        case cEstados.abdomenIzquierda:
                        case cEstados.abdomenDerecha:
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Starts a fall once health is at or below zero and the fighter is not already falling,
        /// lying down or getting up. Each fall slows the human get-up: the speed is 5 minus the
        /// number of falls, with a floor of 0.1, giving 4, 3, 2, 1, then 0.1. The AI delay is (4 +
        /// random) × (falls − 1), so on the first fall the AI can rise at once. Returns true when
        /// this path is taken.
        /// </summary>
        private bool ComprobacionDebeCaerPorFaltaDeVida()
        {
            if (this.vidaActual <= 0 && this.EnElSuelo == false)
            {
                this.avatarApajarado = false;
                // IrAEstadoMuerteOCaersePorHuevos refuses this change while a fall, finisher,
                // death or round change is already under way.
                IrAEstadoMuerteOCaersePorHuevos(cEstados.caerse);
                ResetearDiferencialesVida();
                this.contadorParaSalirDeCaida = 0;
                this.numVecesCaido++;
                this.velocidadParaSalirDeCaida = 5 - this.numVecesCaido;
                if (this.velocidadParaSalirDeCaida < 0.1f)
                    this.velocidadParaSalirDeCaida = 0.1f;
                // Death countdown. The floor marker shows it truncated, so it starts at 10.
                this.temporizadorAntesDeMorirDefinitivamente.ActualTime = 10.99f;
                this.temporizadorAntesDeSalirDeCaidaIA.ActualTime = (4 + (float)(dBase.random.NextDouble())) * (this.numVecesCaido - 1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Advances the state machine by one step per frame. Most cases chain to the next state and
        /// wait for the current animation. Because IrAEstado runs the opponent's hit check on those
        /// waits, attacks land as their wind-up ends. The fall check runs first and the dizzy exit
        /// runs last.
        /// </summary>
        private void UpdateAnimations()
        {
            ComprobacionDebeCaerPorFaltaDeVida();

            switch (estado)
            {
                // Before the fight, the first intro pose is held. Once the banner timer is done
                // and every avatar is ready, the banner fades at 2 per millisecond, and the intro
                // starts when the banner is gone. Until then the banner stays fully opaque.
                case cEstados.antesDeComenzarLucha:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.comenzarLucha1, false, 30);
                    if (this.temporizadorAntesDeQuitarFondoRonda.GetZero() == true && dBase.AllAvatarsReady == true)
                    {
                        dBase.FondoSiguienteRonda.DecrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                        if (dBase.FondoSiguienteRonda.Fading <= 0f && dBase.FondoSiguienteRonda.Fading <= 0f)
                            IrAEstado(estadoComenzarLuchaActual, false);
                    }
                    else
                        dBase.FondoSiguienteRonda.Fading = 1f;
                    this.temporizadorAntesDeQuitarFondoRonda.Update(dBase.GameTime);
                    break;

                // Only the first fighter plays the start sound, so it sounds once. The 0.5 lockout
                // is re-armed on every frame here, so it counts from the moment the intro gives
                // way to guard.
                case cEstados.comenzarLucha1:
                    if (unPlayer == true && manejadorAnimaciones.EndState == true)
                        dBase.SonidoInicioDePartida.RestartAndPlay();
                    TemporizadorSinPoderGolpear.ActualTime = 0.5f;
                    IrAEstado(cEstados.guardia, true);
                    break;

                case cEstados.comenzarLucha2:
                    if (unPlayer == true && manejadorAnimaciones.EndState == true)
                        dBase.SonidoInicioDePartida.RestartAndPlay();
                    TemporizadorSinPoderGolpear.ActualTime = 0.5f;
                    IrAEstado(cEstados.guardia, true);
                    break;

                case cEstados.comenzarLucha3:
                    if (unPlayer == true && manejadorAnimaciones.EndState == true)
                        dBase.SonidoInicioDePartida.RestartAndPlay();
                    TemporizadorSinPoderGolpear.ActualTime = 0.5f;
                    IrAEstado(cEstados.guardia, true);
                    break;

                // Guard loops its own animation and reads input on every frame, so any command
                // cuts the guard short without waiting.
                case cEstados.guardia:
                    IrAEstado(cEstados.guardia, true);
                    ComprobarAnimacionPorInput(false, false);
                    break;

                // The block entry plays once, then the loop takes over.
                case cEstados.bloqueoArribaIda:
                    IrAEstado(cEstados.bloqueoArribaBucle, true);
                    break;

                // The high block holds while the stick is up, defence is selected and the fighter
                // is not dizzy. Anything else re-reads input, so the loop exits straight into
                // another choice.
                case cEstados.bloqueoArribaBucle:
                    if (leftThumbStick.Y > 0 && defensaSeleccionada == true && !AvatarApajaradoOEnProceso)
                        IrAEstado(cEstados.bloqueoArribaBucle, true);
                    else
                        ComprobarAnimacionPorInput(false, false);
                    break;

                case cEstados.bloqueoArribaVuelta:
                    ComprobarAnimacionPorInput(false, false);
                    break;

                case cEstados.bloqueoAbajoIda:
                    IrAEstado(cEstados.bloqueoAbajoBucle, true);
                    break;

                // The low block mirrors the high block, with the stick held down.
                case cEstados.bloqueoAbajoBucle:
                    if (leftThumbStick.Y < 0 && defensaSeleccionada == true && !AvatarApajaradoOEnProceso)
                        IrAEstado(cEstados.bloqueoAbajoBucle, true);
                    else
                        ComprobarAnimacionPorInput(false, false);
                    break;

                case cEstados.bloqueoAbajoVuelta:
                    ComprobarAnimacionPorInput(false, false);
                    break;

                // Dodge entry. The solo first player gets slow motion when dodging a live attack.
                // When the entry ends, keeping defence held leads to the normal return; letting go
                // turns the dodge into a counter. In scheme A, a quick tap of the left stick
                // released before the dodge ends therefore yields a counterattack.
                case cEstados.esquivaIzquierdaIda:
                    if (unPlayer == true && dBase.DosJugadores == false && AvatarContrario.EnAlgunAtaque == true)
                        dBase.ActivarTiempoBala(0.5f, 0.2f);
                    if (defensaSeleccionada == true)
                        IrAEstado(cEstados.esquivaIzquierdaVuelta, true);
                    else
                        IrAEstado(cEstados.contraataqueIzquierdaIda, true);
                    break;

                // Holding the same pure horizontal direction chains another dodge. Otherwise input
                // is re-read, with waits on both kinds of choice.
                case cEstados.esquivaIzquierdaVuelta:
                    if (leftThumbStick.X < 0 && leftThumbStick.Y == 0 && defensaSeleccionada == true && !AvatarApajaradoOEnProceso)
                        IrAEstado(cEstados.esquivaIzquierdaIda, true);
                    else
                        ComprobarAnimacionPorInput(true, true);
                    break;

                case cEstados.esquivaDerechaIda:
                    if (unPlayer == true && dBase.DosJugadores == false && AvatarContrario.EnAlgunAtaque == true)
                        dBase.ActivarTiempoBala(0.5f, 0.2f);
                    if (defensaSeleccionada == true)
                        IrAEstado(cEstados.esquivaDerechaVuelta, true);
                    else
                        IrAEstado(cEstados.contraataqueDerechaIda, true);
                    break;

                case cEstados.esquivaDerechaVuelta:
                    if (leftThumbStick.X > 0 && leftThumbStick.Y == 0 && defensaSeleccionada == true && !AvatarApajaradoOEnProceso)
                        IrAEstado(cEstados.esquivaDerechaIda, true);
                    else
                        ComprobarAnimacionPorInput(true, true);
                    break;

                // Counters run a wind-up and then a return. The opponent's hit check sees the
                // counter at the transition into the return.
                case cEstados.contraataqueIzquierdaIda:
                    IrAEstado(cEstados.contraataqueIzquierdaVuelta, true);
                    break;

                // After a counter, attacks wait for the return to end. Defence waits too, because
                // irABloqueoSoloSiAtaqueHaTerminado is passed as the second flag.
                case cEstados.contraataqueIzquierdaVuelta:
                    ComprobarAnimacionPorInput(true, this.irABloqueoSoloSiAtaqueHaTerminado);
                    break;

                case cEstados.contraataqueDerechaIda:
                    IrAEstado(cEstados.contraataqueDerechaVuelta, true);
                    break;

                case cEstados.contraataqueDerechaVuelta:
                    ComprobarAnimacionPorInput(true, this.irABloqueoSoloSiAtaqueHaTerminado);
                    break;

                // Attack wind-up. Entering the Vuelta state once the wind-up ends is the moment
                // IrAEstado hands the attack to the opponent's hit check.
                case cEstados.diagonalIzquierdaArribaIda:
                    IrAEstado(cEstados.diagonalIzquierdaArribaVuelta, true);
                    break;

                // Holding the same direction, without defence and while not dizzy, goes back to
                // the wind-up and repeats the punch. Any other input is re-read with waits.
                case cEstados.diagonalIzquierdaArribaVuelta:
                    if (leftThumbStick.X < 0 && leftThumbStick.Y > 0 && defensaSeleccionada == false && !AvatarApajaradoOEnProceso)
                        IrAEstado(cEstados.diagonalIzquierdaArribaIda, true);
                    else
                        ComprobarAnimacionPorInput(true, this.irABloqueoSoloSiAtaqueHaTerminado);
                    break;

                case cEstados.diagonalDerechaArribaIda:
                    IrAEstado(cEstados.diagonalDerechaArribaVuelta, true);
                    break;

                case cEstados.diagonalDerechaArribaVuelta:
                    if (leftThumbStick.X > 0 && leftThumbStick.Y > 0 && defensaSeleccionada == false && !AvatarApajaradoOEnProceso)
                        IrAEstado(cEstados.diagonalDerechaArribaIda, true);
                    else
                        ComprobarAnimacionPorInput(true, this.irABloqueoSoloSiAtaqueHaTerminado);
                    break;

                case cEstados.punetazoRapidoIda:
                    IrAEstado(cEstados.punetazoRapidoVuelta, true);
                    break;

                // The quick punch repeats only while X is exactly zero and Y is positive.
                case cEstados.punetazoRapidoVuelta:
                    if (leftThumbStick.X == 0 && leftThumbStick.Y > 0 && defensaSeleccionada == false && !AvatarApajaradoOEnProceso)
                        IrAEstado(cEstados.punetazoRapidoIda, true);
                    else
                        ComprobarAnimacionPorInput(true, this.irABloqueoSoloSiAtaqueHaTerminado);
                    break;

                case cEstados.ganchoDerechaIda:
                    IrAEstado(cEstados.ganchoDerechaVuelta, true);
                    break;

                // Likewise, the hook repeats only while X is exactly zero and Y is negative.
                case cEstados.ganchoDerechaVuelta:
                    if (leftThumbStick.X == 0 && leftThumbStick.Y < 0 && defensaSeleccionada == false && !AvatarApajaradoOEnProceso)
                        IrAEstado(cEstados.ganchoDerechaIda, true);
                    else
                        ComprobarAnimacionPorInput(true, this.irABloqueoSoloSiAtaqueHaTerminado);
                    break;

                case cEstados.diagonalIzquierdaAbajoIda:
                    IrAEstado(cEstados.diagonalIzquierdaAbajoVuelta, true);
                    break;

                case cEstados.diagonalIzquierdaAbajoVuelta:
                    if (leftThumbStick.X < 0 && leftThumbStick.Y < 0 && defensaSeleccionada == false && !AvatarApajaradoOEnProceso)
                        IrAEstado(cEstados.diagonalIzquierdaAbajoIda, true);
                    else
                        ComprobarAnimacionPorInput(true, this.irABloqueoSoloSiAtaqueHaTerminado);
                    break;

                case cEstados.diagonalDerechaAbajoIda:
                    IrAEstado(cEstados.diagonalDerechaAbajoVuelta, true);
                    break;

                case cEstados.diagonalDerechaAbajoVuelta:
                    if (leftThumbStick.X > 0 && leftThumbStick.Y < 0 && defensaSeleccionada == false && !AvatarApajaradoOEnProceso)
                        IrAEstado(cEstados.diagonalDerechaAbajoIda, true);
                    else
                        ComprobarAnimacionPorInput(true, this.irABloqueoSoloSiAtaqueHaTerminado);
                    break;

                // Circular punches repeat only on a pure horizontal hold, with Y exactly zero.
                case cEstados.circularIzquierdaIda:
                    IrAEstado(cEstados.circularIzquierdaVuelta, true);
                    break;

                case cEstados.circularIzquierdaVuelta:
                    if (leftThumbStick.X < 0 && leftThumbStick.Y == 0 && defensaSeleccionada == false && !AvatarApajaradoOEnProceso)
                        IrAEstado(cEstados.circularIzquierdaIda, true);
                    else
                        ComprobarAnimacionPorInput(true, this.irABloqueoSoloSiAtaqueHaTerminado);
                    break;

                case cEstados.circularDerechaIda:
                    IrAEstado(cEstados.circularDerechaVuelta, true);
                    break;

                case cEstados.circularDerechaVuelta:
                    if (leftThumbStick.X > 0 && leftThumbStick.Y == 0 && defensaSeleccionada == false && !AvatarApajaradoOEnProceso)
                        IrAEstado(cEstados.circularDerechaIda, true);
                    else
                        ComprobarAnimacionPorInput(true, this.irABloqueoSoloSiAtaqueHaTerminado);
                    break;

                // Hit reactions: new punches wait for the reaction to end, while blocks and dodges
                // may start at once.
                case cEstados.cabezaArriba:
                    ComprobarAnimacionPorInput(true, false);
                    break;

                case cEstados.cabezaAtras:
                    ComprobarAnimacionPorInput(true, false);
                    break;

                case cEstados.cabezaIzquierda:
                    ComprobarAnimacionPorInput(true, false);
                    break;

                case cEstados.cabezaDerecha:
                    ComprobarAnimacionPorInput(true, false);
                    break;

                case cEstados.abdomenIzquierda:
                    ComprobarAnimacionPorInput(true, false);
                    break;

                case cEstados.abdomenDerecha:
                    ComprobarAnimacionPorInput(true, false);
                    break;

                // Dizzy entry, followed by a loop that repeats until GestionarSalidaDePajaritos
                // clears the flag.
                case cEstados.pajaritosIda:
                    IrAEstado(cEstados.pajaritosBucle, true);
                    break;
                case cEstados.pajaritosBucle:
                    if (this.avatarApajarado == false)
                    {
                        // Clearing the buffer drops the sum below 40. Otherwise
                        // AvatarApajaradoOEnProceso would still be true, and the fighter would
                        // fall straight back into dizziness.
                        ResetearDiferencialesVida();
                        IrAEstado(cEstados.pajaritosVuelta, true);
                    }
                    else
                    {
                        IrAEstado(cEstados.pajaritosBucle, true);
                    }
                    break;
                case cEstados.pajaritosVuelta:
                    ComprobarAnimacionPorInput(true, false);
                    break;

                // Fall. On the frame the animation ends, one of two impact sounds is picked at
                // random, and the same transition moves the fighter to the floor loop.
                case cEstados.caerse:
                    if (manejadorAnimaciones.EndState == true)
                    {
                        if (dBase.GetSorteoCincuentaPorCiento() == true)
                            dBase.SonidoCaida1.RestartAndPlay();
                        else
                            dBase.SonidoCaida2.RestartAndPlay();
                    }
                    IrAEstado(cEstados.quedarseEnSuelo, true);
                    break;

                // On the floor. Human players see the button prompt with their mash progress, and
                // the countdown is published on each frame. When the countdown runs out, this
                // fighter dies, the opponent is credited with a perfect if still at full health,
                // and the opponent goes to victory.
                case cEstados.quedarseEnSuelo:
                    if (unPlayer == true || dBase.DosJugadores == true)
                        dBase.ActivarFondoBotonA(unPlayer, contadorParaSalirDeCaida, MINIMO_PARA_SALIR_DE_CAIDA);
                    dBase.NuevoValorMarcadorAlgunoEnElSuelo((int)this.temporizadorAntesDeMorirDefinitivamente.ActualTime);
                    if (this.temporizadorAntesDeMorirDefinitivamente.GetZero() == true)
                    {
                        IrAEstado(cEstados.muerto, false);
                        ComprobarPerfect();
                        AvatarContrario.IrAEstado(cEstados.victoriaIda, false);
                    }
                    else
                    {
                        bool salirDeCaida = false;
                        if (unPlayer == true || dBase.DosJugadores == true)
                        {
                            // Only a fresh press counts: A must be down now and up in the previous
                            // state. Each press adds speed × elapsed ms. At 16 ms per frame, the
                            // first fall (speed 4) adds 64 per press and needs 16 presses to reach
                            // 1000; the second fall (speed 3) adds 48 and needs 21. Holding A adds
                            // nothing.
                            GamePadState gamePadState = dBase.GamepadState(unPlayer);
                            if (gamePadState.Buttons.A == ButtonState.Pressed)
                            {
                                GamePadState ultimoGamePadState = dBase.GamepadLastState(unPlayer);
                                if (ultimoGamePadState.Buttons.A == ButtonState.Released)
                                    contadorParaSalirDeCaida += this.velocidadParaSalirDeCaida * dBase.GameTime.ElapsedGameTime.Milliseconds;
                            }

                            if (contadorParaSalirDeCaida >= MINIMO_PARA_SALIR_DE_CAIDA)
                                salirDeCaida = true;
                        }
                        else
                        {
                            // The AI rises when its delay runs out.
                            if (this.temporizadorAntesDeSalirDeCaidaIA.GetZero() == true)
                                salirDeCaida = true;
                            this.temporizadorAntesDeSalirDeCaidaIA.Update(dBase.GameTime);
                        }

                        // Getting up clears the losses that led to the fall, so they cannot
                        // trigger dizziness right after the fighter rises.
                        if (salirDeCaida == true)
                        {
                            ResetearDiferencialesVida();
                            IrAEstado(cEstados.levantarse, false);
                        }
                        else
                            IrAEstado(cEstados.quedarseEnSuelo, true);
                    }
                    // The death countdown advances only while the fighter is lying on the floor.
                    this.temporizadorAntesDeMorirDefinitivamente.Update(dBase.GameTime);
                    break;

                // When the get-up ends, lockout and shock are both set to 1, and health is
                // restored to 70 minus 20 per fall. That gives 50 after the first fall, then 30,
                // then 10, and -10 after the fourth fall, which drops the fighter again at once.
                case cEstados.levantarse:
                    if (manejadorAnimaciones.EndState == true)
                    {
                        TemporizadorSinPoderGolpear.ActualTime = 1f;
                        TemporizadorEnShock.ActualTime = 1f;
                        vidaActual = 70 - (numVecesCaido * NUM_DIFERENCIALES_VIDA_A_GUARDAR);
                        vidaAnterior = vidaActual;
                    }
                    ComprobarAnimacionPorInput(true, true);
                    break;

                // Victory. When the animation ends, the sound depends on who won. In two-player
                // games, or when the first fighter wins with health left, the perfect sound plays
                // if either fighter is at full health, and the KO sound plays otherwise. A solo AI
                // win plays the losing sound.
                case cEstados.victoriaIda:
                    if (manejadorAnimaciones.EndState == true)
                    {
                        if (dBase.DosJugadores == true || (unPlayer == true && this.vidaActual > 0))
                            if (this.VidaCompleta == true || AvatarContrario.VidaCompleta == true)
                                dBase.SonidoPerfect.RestartAndPlay();
                            else
                                dBase.SonidoKO.RestartAndPlay();
                        else
                            dBase.SonidoYouLoose.RestartAndPlay();
                    }
                    IrAEstado(cEstados.victoriaBucle, true);
                    break;

                // For the first fighter, or in two-player games, once the round timer set by
                // ResetAvatar runs out, the round advances, the win is counted and the round
                // change begins. A solo AI winner instead waits for A on the first pad to return
                // to the menu, then goes to nulo so nothing more happens.
                case cEstados.victoriaBucle:
                    IrAEstado(cEstados.victoriaBucle, true);
                    if (unPlayer == true || dBase.DosJugadores == true)
                    {
                        if (temporizadorParaSiguienteRonda.GetZero() == true)
                        {
                            dBase.IndiceRondaActual++;
                            this.numRondasGanadas++;
                            dBase.MarcadorRondaActual.SetValue(dBase.IndiceRondaActual + 1);
                            // The round number is shifted by its digit count: 1 digit at 595, 2
                            // digits at 620, 3 or more at 645.
                            if (dBase.IndiceRondaActual + 1 < 10)
                                dBase.MarcadorRondaActual.Position2D = new Vector2(595f, -384f);
                            else if (dBase.IndiceRondaActual + 1 < 100)
                                dBase.MarcadorRondaActual.Position2D = new Vector2(620f, -384f);
                            else
                                dBase.MarcadorRondaActual.Position2D = new Vector2(645f, -384f);
                            IrAEstado(cEstados.haciaCambioDeRonda, false);
                        }
                        temporizadorParaSiguienteRonda.Update(dBase.GameTime);
                    }
                    else
                    {
                        GamePadState gamePadState = dBase.GamepadState(true);
                        if (gamePadState.Buttons.A == ButtonState.Pressed)
                        {
                            // The second argument to IrAMenu is false only in FreeStyle and
                            // TwoPlayers.
                            dBase.AvatarPunch.IrAMenu(false, ((dBase.TipoPartida != cTipoPartida.FreeStyle) && (dBase.TipoPartida != cTipoPartida.TwoPlayers)), false);
                            IrAEstado(cEstados.nulo, false);
                        }
                    }
                    break;

                // Finishers re-arm the party particles on each frame. The move to muerto is
                // immediate, but muerto activates no animation, so the finisher animation keeps
                // playing and MuertoDelTodo turns true when it ends.
                case cEstados.muerteSegura:
                    dBase.TemporizadorParticulasFiesta.ActualTime = 1f;
                    if (manejadorAnimaciones.EndState == true)
                    {
                        if (dBase.GetSorteoCincuentaPorCiento() == true)
                            dBase.SonidoCaida1.RestartAndPlay();
                        else
                            dBase.SonidoCaida2.RestartAndPlay();
                    }
                    IrAEstado(cEstados.muerto, false);
                    break;

                case cEstados.muerteSeguraCircularIzquierda:
                    dBase.TemporizadorParticulasFiesta.ActualTime = 1f;
                    if (manejadorAnimaciones.EndState == true)
                    {
                        if (dBase.GetSorteoCincuentaPorCiento() == true)
                            dBase.SonidoCaida1.RestartAndPlay();
                        else
                            dBase.SonidoCaida2.RestartAndPlay();
                    }
                    IrAEstado(cEstados.muerto, false);
                    break;

                case cEstados.muerteSeguraCircularDerecha:
                    dBase.TemporizadorParticulasFiesta.ActualTime = 1f;
                    if (manejadorAnimaciones.EndState == true)
                    {
                        if (dBase.GetSorteoCincuentaPorCiento() == true)
                            dBase.SonidoCaida1.RestartAndPlay();
                        else
                            dBase.SonidoCaida2.RestartAndPlay();
                    }
                    IrAEstado(cEstados.muerto, false);
                    break;

                // While dead, this fighter tells the opponent it has won on every frame;
                // ActivarHaGanado ignores repeats. Only the second fighter's dead state moves on
                // to the round change, after the round timer runs out.
                case cEstados.muerto:
                    AvatarContrario.ActivarHaGanado();
                    if (this.unPlayer == false)
                    {
                        if (temporizadorParaSiguienteRonda.GetZero() == true)
                            IrAEstado(cEstados.haciaCambioDeRonda, false);
                        temporizadorParaSiguienteRonda.Update(dBase.GameTime);
                    }
                    break;

                // The banner fades in at 1 per millisecond. Once it is opaque, both fighters are
                // reset and this one waits. Setting estado directly overrides the state
                // ResetAvatar chose and activates no new animation.
                case cEstados.haciaCambioDeRonda:
                    dBase.FondoSiguienteRonda.IncrementarFading(dBase.GameTime.ElapsedGameTime.Milliseconds);
                    if (dBase.FondoSiguienteRonda.Fading >= 1f)
                    {
                        this.ResetAvatar(false, false);
                        AvatarContrario.ResetAvatar(false, false);
                        this.estado = cEstados.cambioDeRonda;
                    }
                    break;

                // Waits until every avatar is ready, then arms the banner timer.
                case cEstados.cambioDeRonda:
                    if (dBase.AllAvatarsReady == true)
                    {
                        temporizadorAntesDeQuitarFondoRonda.ActualTime = 1f;
                        estado = cEstados.desdeCambioDeRonda;
                    }
                    break;

                // After that delay, the fighter returns to the pre-fight hold, which fades the
                // banner out and starts the intro.
                case cEstados.desdeCambioDeRonda:
                    if (this.temporizadorAntesDeQuitarFondoRonda.GetZero() == true && dBase.AllAvatarsReady == true)
                        IrAEstado(cEstados.antesDeComenzarLucha, false);
                    this.temporizadorAntesDeQuitarFondoRonda.Update(dBase.GameTime);
                    break;
            }

            // The dizzy exit is checked on every frame after the state step, whatever the state.
            this.GestionarSalidaDePajaritos();
        }

        /// <summary>
        /// Ends dizziness. A human needs fresh A presses, each adding 9 × elapsed ms; at 16 ms that
        /// is 144 per press, so 7 presses pass 1000. The AI leaves when its random 2-to-4 delay
        /// runs out.
        /// </summary>
        private void GestionarSalidaDePajaritos()
        {
            if (this.avatarApajarado == true)
            {
                bool salirDePajaritos = false;
                if (unPlayer == true || dBase.DosJugadores == true)
                {
                    dBase.ActivarFondoBotonA(unPlayer, this.contadorParaSalirDePajaritos, MINIMO_PARA_SALIR_DE_PAJARITOS);
                    GamePadState gamePadState = dBase.GamepadState(unPlayer);
                    if (gamePadState.Buttons.A == ButtonState.Pressed)
                    {
                        GamePadState ultimoGamePadState = dBase.GamepadLastState(unPlayer);
                        if (ultimoGamePadState.Buttons.A == ButtonState.Released)
                            this.contadorParaSalirDePajaritos += 9 * dBase.GameTime.ElapsedGameTime.Milliseconds;
                    }

                    if (this.contadorParaSalirDePajaritos >= MINIMO_PARA_SALIR_DE_PAJARITOS)
                        salirDePajaritos = true;
                }
                else
                {
                    if (this.temporizadorAntesDeVolverDePajaritosIA.GetZero() == true)
                        salirDePajaritos = true;
                    this.temporizadorAntesDeVolverDePajaritosIA.Update(dBase.GameTime);
                }

                if (salirDePajaritos == true)
                    this.avatarApajarado = false;
            }
        }

        /// <summary>
        /// Resolves an attack against this fighter, the defender. The attacker's IrAEstado calls it
        /// with its Vuelta state when the wind-up ends. Depending on the attack, a high block, a
        /// low block or any block stops it, and dodges and counters always do. A hit costs health,
        /// shows a reaction (or the clown's animation in FreeStyle) and spawns a particle at the
        /// attacker's glove. A stopped punch counts as a miss unless a hook or circular punch chips
        /// the block.
        /// </summary>
        private bool ComprobarHostiazoEnContrario(cEstados estadoAvatarQueGolpea)
        {
            bool avatarFallaGolpe = false;
            // Lockout applied to the attacker after a miss. Each case adjusts it.
            float tiempoInhabilitarPorFallar = 1f;
            // No miss particle is shown when the defender is dodging. The value is taken from the
            // state before any auto-dodge below.
            bool mostrarParticulaGolpeFallidoAleatorio = this.EnCualquierEsquiva == false;
            bool esquivadoAutomaticoPorIA = false;
            // Only the solo computer opponent can dodge automatically. It does not do so in
            // FreeStyle or while dizzy. The chance is the percentage given by its AI.
            if (this.unPlayer == false && dBase.DosJugadores == false && dBase.TipoPartida != cTipoPartida.FreeStyle && !AvatarApajaradoOEnProceso)
                esquivadoAutomaticoPorIA = (dBase.random.Next(0, 100) < IAActual.ProbabilidadEsquiveAutomatico);
            // Super punches cannot be auto-dodged by either side.
            if (dBase.SuperHostiasActivadasPrimerJugador == true || dBase.SuperHostiasActivadasSegundoJugador == true)
                esquivadoAutomaticoPorIA = false;
            switch (estadoAvatarQueGolpea)
            {
                // High diagonals do 5 damage. A high block or any dodge stops them, with a 0.75
                // miss lockout.
                case cEstados.diagonalIzquierdaArribaVuelta:
                    if (this.EnBloqueoSuperiorOCualquierEsquiva == false)
                    {
                        if (esquivadoAutomaticoPorIA == true)
                        {
                            // Auto-dodge: the defender jumps into the dodge at once. There is no
                            // damage and no miss penalty for the attacker.
                            IrAEstado(cEstados.esquivaIzquierdaIda, false);
                        }
                        else
                        {
                            // In FreeStyle only the clown head reacts, and the avatar state is
                            // left untouched. Dizzy fighters also keep their state so the bird
                            // loop is not broken.
                            if (dBase.TipoPartida == cTipoPartida.FreeStyle)
                                payaso.PasarAAnimacion("cabezaAtras");
                            else if (AvatarApajaradoOEnProceso == false)
                                IrAEstado(cEstados.cabezaArriba, false);
                            this.DecrementarVida(5);
                            dBase.OstiaDebil.AddParticle(AvatarContrario.PosicionGuanteIzquierdo, Vector3.Zero);
                        }
                    }
                    else
                    {
                        avatarFallaGolpe = true;
                        tiempoInhabilitarPorFallar = 0.75f;
                    }
                    break;

                case cEstados.diagonalDerechaArribaVuelta:
                    if (this.EnBloqueoSuperiorOCualquierEsquiva == false)
                    {
                        if (esquivadoAutomaticoPorIA == true)
                        {
                            IrAEstado(cEstados.esquivaDerechaIda, false);
                        }
                        else
                        {
                            if (dBase.TipoPartida == cTipoPartida.FreeStyle)
                                payaso.PasarAAnimacion("cabezaAtras");
                            else if (AvatarApajaradoOEnProceso == false)
                                IrAEstado(cEstados.cabezaArriba, false);
                            this.DecrementarVida(5);
                            dBase.OstiaDebil.AddParticle(AvatarContrario.PosicionGuanteDerecho, Vector3.Zero);
                        }
                    }
                    else
                    {
                        avatarFallaGolpe = true;
                        tiempoInhabilitarPorFallar = 0.75f;
                    }
                    break;

                // Low diagonals follow the same rules as the high ones, except that a low block
                // stops them instead.
                case cEstados.diagonalIzquierdaAbajoVuelta:
                    if (this.EnBloqueoInferiorOCualquierEsquiva == false)
                    {
                        if (esquivadoAutomaticoPorIA == true)
                        {
                            IrAEstado(cEstados.esquivaIzquierdaIda, false);
                        }
                        else
                        {
                            if (dBase.TipoPartida == cTipoPartida.FreeStyle)
                                payaso.PasarAAnimacion("abdomen");
                            else if (AvatarApajaradoOEnProceso == false)
                                IrAEstado(cEstados.abdomenIzquierda, false);
                            this.DecrementarVida(5);
                            dBase.OstiaDebil.AddParticle(AvatarContrario.PosicionGuanteIzquierdo, Vector3.Zero);
                        }
                    }
                    else
                    {
                        avatarFallaGolpe = true;
                        tiempoInhabilitarPorFallar = 0.75f;
                    }
                    break;

                case cEstados.diagonalDerechaAbajoVuelta:
                    if (this.EnBloqueoInferiorOCualquierEsquiva == false)
                    {
                        if (esquivadoAutomaticoPorIA == true)
                        {
                            IrAEstado(cEstados.esquivaDerechaIda, false);
                        }
                        else
                        {
                            if (dBase.TipoPartida == cTipoPartida.FreeStyle)
                                payaso.PasarAAnimacion("abdomen");
                            else if (AvatarApajaradoOEnProceso == false)
                                IrAEstado(cEstados.abdomenDerecha, false);
                            this.DecrementarVida(5);
                            dBase.OstiaDebil.AddParticle(AvatarContrario.PosicionGuanteDerecho, Vector3.Zero);
                        }
                    }
                    else
                    {
                        avatarFallaGolpe = true;
                        tiempoInhabilitarPorFallar = 0.75f;
                    }
                    break;

                // The quick punch does 2 damage. A high block or dodge stops it, with the shortest
                // miss lockout, 0.5. The clown plays cabezaArriba.
                case cEstados.punetazoRapidoVuelta:
                    if (this.EnBloqueoSuperiorOCualquierEsquiva == false)
                    {
                        if (esquivadoAutomaticoPorIA == true)
                        {
                            IrAEstado(cEstados.esquivaDerechaIda, false);
                        }
                        else
                        {
                            if (dBase.TipoPartida == cTipoPartida.FreeStyle)
                                payaso.PasarAAnimacion("cabezaArriba");
                            else if (AvatarApajaradoOEnProceso == false)
                                IrAEstado(cEstados.cabezaArriba, false);
                            this.DecrementarVida(2);
                            dBase.OstiaDebil.AddParticle(AvatarContrario.PosicionGuanteIzquierdo, Vector3.Zero);
                        }
                    }
                    else
                    {
                        avatarFallaGolpe = true;
                        tiempoInhabilitarPorFallar = 0.5f;
                    }
                    break;

                // The hook is stopped by any block or dodge. A blocked hook still costs 2 and is
                // not a miss; only a dodged hook is a miss, with the longest lockout, 1.1.
                case cEstados.ganchoDerechaVuelta:
                    if (this.EnCualquierBloqueoOCualquierEsquiva == false)
                    {
                        if (esquivadoAutomaticoPorIA == true)
                        {
                            IrAEstado(cEstados.esquivaDerechaIda, false);
                        }
                        else
                        {
                            // A finisher happens when health is at most 15 × multiplier and the
                            // defender has fallen at least once. That means at most 15 normally,
                            // or 45 while the attacker's super punches are active.
                            if (vidaActual <= (15 * GetMultiplicadorDecremento()) && numVecesCaido >= CAIDAS_NECESARIAS_PARA_MUERTE_SEGURA)
                            {
                                // 150 is above every tier, so DecrementarVida counts a fatality
                                // and always empties the health bar. Once the finisher state is
                                // set, IrAEstadoMuerteOCaersePorHuevos refuses any later fall
                                // request.
                                DecrementarVida(150);
                                dBase.ActivarTiempoBala(0.16f, 0.25f);
                                IrAEstadoMuerteOCaersePorHuevos(cEstados.muerteSegura);
                                ComprobarPerfect();
                            }
                            else
                            {
                                // A normal hook does 15 damage and counts as a strong hit.
                                this.DecrementarVida(15);
                                if (dBase.TipoPartida == cTipoPartida.FreeStyle)
                                    payaso.PasarAAnimacion("cabezaMuyAtras");
                                else if (AvatarApajaradoOEnProceso == false)
                                    IrAEstado(cEstados.cabezaAtras, false);
                            }
                            dBase.OstiaFuerte.AddParticle(AvatarContrario.PosicionGuanteDerecho, Vector3.Zero);
                        }
                    }
                    else
                    {
                        if (EnCualquierEsquiva == false)
                        {
                            this.DecrementarVida(2);
                            dBase.OstiaDebil.AddParticle(AvatarContrario.PosicionGuanteDerecho, Vector3.Zero);
                            avatarFallaGolpe = false;
                        }
                        else
                        {
                            avatarFallaGolpe = true;
                            tiempoInhabilitarPorFallar = 1.1f;
                        }
                    }
                    break;

                // Circular punches are stopped by a high block or a dodge, but not by a low block.
                // They do 10 damage, or trigger a finisher at health of at most 10 × multiplier
                // after a fall. A blocked one chips 1.
                case cEstados.circularIzquierdaVuelta:
                    if (this.EnBloqueoSuperiorOCualquierEsquiva == false)
                    {
                        if (esquivadoAutomaticoPorIA == true)
                        {
                            IrAEstado(cEstados.esquivaIzquierdaIda, false);
                        }
                        else
                        {
                            if (vidaActual <= (10 * GetMultiplicadorDecremento()) && numVecesCaido >= CAIDAS_NECESARIAS_PARA_MUERTE_SEGURA)
                            {
                                DecrementarVida(150);
                                dBase.ActivarTiempoBala(0.16f, 0.25f);
                                IrAEstadoMuerteOCaersePorHuevos(cEstados.muerteSeguraCircularIzquierda);
                                ComprobarPerfect();
                            }
                            else
                            {
                                if (dBase.TipoPartida == cTipoPartida.FreeStyle)
                                    payaso.PasarAAnimacion("cabezaIzquierda");
                                else if (AvatarApajaradoOEnProceso == false)
                                    IrAEstado(cEstados.cabezaIzquierda, false);
                                this.DecrementarVida(10);
                            }
                            dBase.OstiaFuerte.AddParticle(AvatarContrario.PosicionGuanteIzquierdo, Vector3.Zero);
                        }
                    }
                    else
                    {
                        if (EnCualquierEsquiva == false)
                        {
                            this.DecrementarVida(1);
                            dBase.OstiaDebil.AddParticle(AvatarContrario.PosicionGuanteDerecho, Vector3.Zero);
                            avatarFallaGolpe = false;
                        }
                        else
                        {
                            avatarFallaGolpe = true;
                            tiempoInhabilitarPorFallar = 1f;
                        }
                    }
                    break;

                // Mirror of the left circular punch, using the right glove and the right-hand
                // reaction.
                case cEstados.circularDerechaVuelta:
                    if (this.EnBloqueoSuperiorOCualquierEsquiva == false)
                    {
                        if (esquivadoAutomaticoPorIA == true)
                        {
                            IrAEstado(cEstados.esquivaDerechaIda, false);
                        }
                        else
                        {
                            if (vidaActual <= (10 * GetMultiplicadorDecremento()) && numVecesCaido >= CAIDAS_NECESARIAS_PARA_MUERTE_SEGURA)
                            {
                                DecrementarVida(150);
                                dBase.ActivarTiempoBala(0.16f, 0.25f);
                                IrAEstadoMuerteOCaersePorHuevos(cEstados.muerteSeguraCircularDerecha);
                                ComprobarPerfect();
                            }
                            else
                            {
                                if (dBase.TipoPartida == cTipoPartida.FreeStyle)
                                    payaso.PasarAAnimacion("cabezaDerecha");
                                else if (AvatarApajaradoOEnProceso == false)
                                    IrAEstado(cEstados.cabezaDerecha, false);
                                this.DecrementarVida(10);
                            }
                            dBase.OstiaFuerte.AddParticle(AvatarContrario.PosicionGuanteDerecho, Vector3.Zero);
                        }
                    }
                    else
                    {
                        if (this.EnCualquierEsquiva == false)
                        {
                            this.DecrementarVida(1);
                            dBase.OstiaDebil.AddParticle(AvatarContrario.PosicionGuanteDerecho, Vector3.Zero);
                            avatarFallaGolpe = false;
                        }
                        else
                        {
                            avatarFallaGolpe = true;
                            tiempoInhabilitarPorFallar = 1f;
                        }
                    }
                    break;

                // Counters use the circular rules for damage and finishers, but cannot chip a
                // block: any stop is a miss with a lockout of 1.
                case cEstados.contraataqueIzquierdaVuelta:
                    if (this.EnBloqueoSuperiorOCualquierEsquiva == false)
                    {
                        if (esquivadoAutomaticoPorIA == true)
                        {
                            IrAEstado(cEstados.esquivaIzquierdaIda, false);
                        }
                        else
                        {
                            if (vidaActual <= (10 * GetMultiplicadorDecremento()) && numVecesCaido >= CAIDAS_NECESARIAS_PARA_MUERTE_SEGURA)
                            {
                                DecrementarVida(150);
                                dBase.ActivarTiempoBala(0.16f, 0.25f);
                                IrAEstadoMuerteOCaersePorHuevos(cEstados.muerteSeguraCircularIzquierda);
                                ComprobarPerfect();
                            }
                            else
                            {
                                if (dBase.TipoPartida == cTipoPartida.FreeStyle)
                                    payaso.PasarAAnimacion("cabezaArriba");
                                else
                                    IrAEstado(cEstados.cabezaIzquierda, false);
                                this.DecrementarVida(10);
                            }
                            dBase.OstiaFuerte.AddParticle(AvatarContrario.PosicionGuanteIzquierdo, Vector3.Zero);
                        }
                    }
                    else
                    {
                        avatarFallaGolpe = true;
                        tiempoInhabilitarPorFallar = 1f;
                    }
                    break;

                case cEstados.contraataqueDerechaVuelta:
                    if (this.EnBloqueoSuperiorOCualquierEsquiva == false)
                    {
                        if (esquivadoAutomaticoPorIA == true)
                        {
                            IrAEstado(cEstados.esquivaDerechaIda, false);
                        }
                        else
                        {
                            if (vidaActual <= (10 * GetMultiplicadorDecremento()) && numVecesCaido >= CAIDAS_NECESARIAS_PARA_MUERTE_SEGURA)
                            {
                                DecrementarVida(150);
                                dBase.ActivarTiempoBala(0.16f, 0.25f);
                                IrAEstadoMuerteOCaersePorHuevos(cEstados.muerteSeguraCircularDerecha);
                                ComprobarPerfect();
                            }
                            else
                            {
                                if (dBase.TipoPartida == cTipoPartida.FreeStyle)
                                    payaso.PasarAAnimacion("cabezaArriba");
                                else
                                    IrAEstado(cEstados.cabezaDerecha, false);
                                this.DecrementarVida(10);
                            }
                            dBase.OstiaFuerte.AddParticle(AvatarContrario.PosicionGuanteDerecho, Vector3.Zero);
                        }
                    }
                    else
                    {
                        avatarFallaGolpe = true;
                        tiempoInhabilitarPorFallar = 1f;
                    }
                    break;
            }
            // Miss: a swish sound, an optional miss particle, lockout and shock on the attacker,
            // and the attacker's ForzarNuevoGolpeSiSePuede set for its AI.
            if (avatarFallaGolpe == true)
            {
                dBase.SonidoGolpeAlAire.RestartAndPlay();
                if (mostrarParticulaGolpeFallidoAleatorio == true)
                    dBase.OstiaFallida.AddParticle(AvatarContrario.PosicionGuanteDerecho, Vector3.Zero);
                this.InhabilitarAContrarioGolpesPorHaberFallado(tiempoInhabilitarPorFallar);
                AvatarContrario.ForzarNuevoGolpeSiSePuede = true;
            }
            // Always true, which lets the attacker's IrAEstado go ahead with its transition.
            return true;
        }

        /// <summary>
        /// Locks out and shocks the opponent for t. It is used on the attacker after a miss.
        /// </summary>
        public void InhabilitarAContrarioGolpesPorHaberFallado(float t)
        {
            AvatarContrario.TemporizadorSinPoderGolpear.ActualTime = t;
            AvatarContrario.TemporizadorEnShock.ActualTime = t;
        }

        /// <summary>
        /// Same lockout and shock, applied to this fighter.
        /// </summary>
        public void InhabilitarGolpesPorHaberFallado(float t)
        {
            TemporizadorSinPoderGolpear.ActualTime = t;
            TemporizadorEnShock.ActualTime = t;
        }


        /// <summary>
        /// Any punch wind-up or return, counters excluded. The opponent's dodge checks it to
        /// trigger slow motion.
        /// </summary>
        private bool EnAlgunAtaque
        {
            get
            {
                return (this.estado == cEstados.circularIzquierdaIda ||this.estado == cEstados.circularIzquierdaVuelta ||this.estado == cEstados.circularDerechaIda ||this.estado == cEstados.circularDerechaVuelta ||this.estado == cEstados.diagonalIzquierdaArribaIda ||this.estado == cEstados.diagonalIzquierdaArribaVuelta ||this.estado == cEstados.diagonalDerechaArribaIda ||this.estado == cEstados.diagonalDerechaArribaVuelta ||this.estado == cEstados.diagonalIzquierdaAbajoIda ||this.estado == cEstados.diagonalIzquierdaAbajoVuelta ||this.estado == cEstados.diagonalDerechaAbajoIda ||this.estado == cEstados.diagonalDerechaAbajoVuelta ||this.estado == cEstados.ganchoDerechaIda ||this.estado == cEstados.ganchoDerechaVuelta ||this.estado == cEstados.punetazoRapidoIda ||this.estado == cEstados.punetazoRapidoVuelta);
            }
        }

        /// <summary>
        /// Wind-ups that fire the left glove's super punch trail. The quick punch and the left
        /// counter count as left.
        /// </summary>
        private bool EnAlgunAtaqueIzquierdoIda
        {
            get
            {
                return (this.estado == cEstados.circularIzquierdaIda || this.estado == cEstados.diagonalIzquierdaArribaIda ||
                        this.estado == cEstados.diagonalIzquierdaAbajoIda || this.estado == cEstados.punetazoRapidoIda || 
                        this.estado == cEstados.contraataqueIzquierdaIda);
            }
        }

        /// <summary>
        /// Right-glove wind-ups, including the hook and the right counter.
        /// </summary>
        private bool EnAlgunAtaqueDerechoIda
        {
            get
            {
                return (this.estado == cEstados.circularDerechaIda || this.estado == cEstados.diagonalDerechaArribaIda ||
                        this.estado == cEstados.diagonalDerechaAbajoIda || this.estado == cEstados.ganchoDerechaIda ||
                        this.estado == cEstados.contraataqueDerechaIda);
            }
        }

        /// <summary>
        /// Stops high attacks: the high block phases, plus every dodge and counter state.
        /// </summary>
        private bool EnBloqueoSuperiorOCualquierEsquiva
        {
            get
            {
                return (this.estado == cEstados.bloqueoArribaIda || this.estado == cEstados.bloqueoArribaBucle ||
                        this.estado == cEstados.bloqueoArribaVuelta || this.estado == cEstados.esquivaIzquierdaIda ||
                        this.estado == cEstados.esquivaIzquierdaVuelta || this.estado == cEstados.esquivaDerechaIda ||
                        this.estado == cEstados.esquivaDerechaVuelta || this.estado == cEstados.contraataqueIzquierdaIda ||
                        this.estado == cEstados.contraataqueIzquierdaVuelta || this.estado == cEstados.contraataqueDerechaIda ||
                        this.estado == cEstados.contraataqueDerechaVuelta);
            }
        }

        /// <summary>
        /// Stops the low diagonals: the low block phases, plus every dodge and counter state.
        /// </summary>
        private bool EnBloqueoInferiorOCualquierEsquiva
        {
            get
            {
                return (this.estado == cEstados.bloqueoAbajoIda || this.estado == cEstados.bloqueoAbajoBucle ||
                        this.estado == cEstados.bloqueoAbajoVuelta || this.estado == cEstados.esquivaIzquierdaIda ||
                        this.estado == cEstados.esquivaIzquierdaVuelta || this.estado == cEstados.esquivaDerechaIda ||
                        this.estado == cEstados.esquivaDerechaVuelta || this.estado == cEstados.contraataqueIzquierdaIda ||
                        this.estado == cEstados.contraataqueIzquierdaVuelta || this.estado == cEstados.contraataqueDerechaIda ||
                        this.estado == cEstados.contraataqueDerechaVuelta);
            }
        }

        /// <summary>
        /// Stops the hook: any block phase, dodge or counter.
        /// </summary>
        private bool EnCualquierBloqueoOCualquierEsquiva
        {
            get
            {
                return (this.estado == cEstados.bloqueoArribaIda || this.estado == cEstados.bloqueoArribaBucle ||
                        this.estado == cEstados.bloqueoArribaVuelta || this.estado == cEstados.bloqueoAbajoIda ||
                        this.estado == cEstados.bloqueoAbajoBucle || this.estado == cEstados.bloqueoAbajoVuelta ||
                        this.estado == cEstados.esquivaIzquierdaIda || this.estado == cEstados.esquivaIzquierdaVuelta ||
                        this.estado == cEstados.esquivaDerechaIda || this.estado == cEstados.esquivaDerechaVuelta ||
                        this.estado == cEstados.contraataqueIzquierdaIda || this.estado == cEstados.contraataqueIzquierdaVuelta ||
                        this.estado == cEstados.contraataqueDerechaIda || this.estado == cEstados.contraataqueDerechaVuelta);
            }
        }

        /// <summary>
        /// Dodge and counter states. A hook or circular punch stopped by one of these is a miss
        /// rather than a chip.
        /// </summary>
        private bool EnCualquierEsquiva
        {
            get
            {
                return (this.estado == cEstados.esquivaIzquierdaIda || this.estado == cEstados.esquivaIzquierdaVuelta ||
                        this.estado == cEstados.esquivaDerechaIda || this.estado == cEstados.esquivaDerechaVuelta ||
                        this.estado == cEstados.contraataqueIzquierdaIda || this.estado == cEstados.contraataqueIzquierdaVuelta ||
                        this.estado == cEstados.contraataqueDerechaIda || this.estado == cEstados.contraataqueDerechaVuelta);
            }
        }

        /// <summary>
        /// Sets the mouth and the same eye on both sides of the avatar's custom expression.
        /// </summary>
        private void ActivarCareto(AvatarMouth careto, AvatarEye ojo)
        {
            manejadorAnimaciones.CustomExpression.Mouth = careto;
            manejadorAnimaciones.CustomExpression.LeftEye = ojo;
            manejadorAnimaciones.CustomExpression.RightEye = ojo;
        }

        /// <summary>
        /// Changes state. With soloSiAnimacionAcabada, the change waits for the current animation
        /// to end. At that moment the opponent's ComprobarHostiazoEnContrario runs with the target
        /// state, then the animation manager is reset; most states have no case there, so the check
        /// does nothing for them. Without the flag, the change is immediate and no hit is checked.
        /// Asking for the current state restarts its animation, which is how loops repeat.
        /// </summary>
        public void IrAEstado(cEstados estadoAlQueCambiar, bool soloSiAnimacionAcabada)
        {
            cEstados estadoQueSeMostraraSiAnimacionAcabada = estadoAlQueCambiar;
            bool hayQueSeguirProcesandoAnimacion = true;
            if (soloSiAnimacionAcabada == true)
            {
                if (manejadorAnimaciones.EndState == true)
                {
                    // The opponent is the defender here. Its side of the call only makes immediate
                    // changes, so it never calls back into this check.
                    hayQueSeguirProcesandoAnimacion = AvatarContrario.ComprobarHostiazoEnContrario(estadoQueSeMostraraSiAnimacionAcabada);
                    manejadorAnimaciones.Reset();
                }
                else
                    hayQueSeguirProcesandoAnimacion = false;
            }

            // While the fighter is dizzy, outside the bird states, and neither dying nor dead, the
            // change goes ahead even if the current animation has not ended.
            if (MuertoDelTodo == false && Muriendo == false && AvatarApajaradoOEnProceso == true
                && this.estado != cEstados.pajaritosIda && this.estado != cEstados.pajaritosBucle && this.estado != cEstados.pajaritosVuelta)
            {
                hayQueSeguirProcesandoAnimacion = true;
                estadoAlQueCambiar = cEstados.pajaritosIda;
            }

            if (hayQueSeguirProcesandoAnimacion == true)
            {
                estado = estadoQueSeMostraraSiAnimacionAcabada;
                CambiarCaretoEnBaseAEstado();
                CambiarAnimacionEnBaseAEstado();
            }
        }

        /// <summary>
        /// Immediate change used for falls and finishers. It is refused while the fighter is
        /// already falling, lying down, getting up, in a finisher, dead or changing rounds, so a
        /// fighter at zero health is not knocked down again on each frame. For example, in muerto
        /// the fall check keeps asking for caerse and is ignored.
        /// </summary>
        public void IrAEstadoMuerteOCaersePorHuevos(cEstados e)
        {
            bool hayQueSeguirProcesandoAnimacion = true;
            if(this.estado == cEstados.caerse)
                hayQueSeguirProcesandoAnimacion = false;
            if (this.estado == cEstados.muerteSegura)
                hayQueSeguirProcesandoAnimacion = false;
            if (this.estado == cEstados.muerteSeguraCircularIzquierda)
                hayQueSeguirProcesandoAnimacion = false;
            if (this.estado == cEstados.muerteSeguraCircularDerecha)
                hayQueSeguirProcesandoAnimacion = false;
            if (this.estado == cEstados.muerto)
                hayQueSeguirProcesandoAnimacion = false;
            if (this.estado == cEstados.quedarseEnSuelo)
                hayQueSeguirProcesandoAnimacion = false;
            if (this.estado == cEstados.levantarse)
                hayQueSeguirProcesandoAnimacion = false;
            if (this.estado == cEstados.cambioDeRonda)
                hayQueSeguirProcesandoAnimacion = false;
            if (this.estado == cEstados.desdeCambioDeRonda)
                hayQueSeguirProcesandoAnimacion = false;
            if (this.estado == cEstados.haciaCambioDeRonda)
                hayQueSeguirProcesandoAnimacion = false;

            if (hayQueSeguirProcesandoAnimacion == true)
            {
                estado = e;
                CambiarCaretoEnBaseAEstado();
                CambiarAnimacionEnBaseAEstado();
            }
        }

        /// <summary>
        /// Unconditional change with no hit check. ResetAvatar uses it to start an intro.
        /// </summary>
        public void IrAEstadoYPunto(cEstados e)
        {
            estado = e;
            CambiarCaretoEnBaseAEstado();
            CambiarAnimacionEnBaseAEstado();
        }

        /// <summary>
        /// Sets the facial expression for the current state. muerto, the pre-fight hold and
        /// unlisted states keep the previous face.
        /// </summary>
        private void CambiarCaretoEnBaseAEstado()
        {
            switch (estado)
            {
                case cEstados.guardia:
                    ActivarCareto(AvatarMouth.Neutral, AvatarEye.Neutral);
                    break;
                case cEstados.cabezaIzquierda:
                    ActivarCareto(AvatarMouth.Sad, AvatarEye.Shocked);
                    break;
                case cEstados.cabezaDerecha:
                    ActivarCareto(AvatarMouth.Sad, AvatarEye.Sleeping);
                    break;
                case cEstados.cabezaArriba:
                case cEstados.cabezaAtras:
                    ActivarCareto(AvatarMouth.PhoneticAi, AvatarEye.LookRight);
                    break;
                case cEstados.abdomenIzquierda:
                case cEstados.abdomenDerecha:
                    ActivarCareto(AvatarMouth.PhoneticFv, AvatarEye.LookUp);
                    break;
                case cEstados.pajaritosIda:
                case cEstados.pajaritosBucle:
                case cEstados.pajaritosVuelta:
                    ActivarCareto(AvatarMouth.Laughing, AvatarEye.Happy);
                    break;
                case cEstados.caerse:
                    ActivarCareto(AvatarMouth.PhoneticAi, AvatarEye.Happy);
                    break;
                case cEstados.quedarseEnSuelo:
                    ActivarCareto(AvatarMouth.PhoneticAi, AvatarEye.LookLeft);
                    break;
                case cEstados.levantarse:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.comenzarLucha1:
                    ActivarCareto(AvatarMouth.Happy, AvatarEye.Laughing);
                    break;
                case cEstados.comenzarLucha2:
                    ActivarCareto(AvatarMouth.Happy, AvatarEye.Laughing);
                    break;
                case cEstados.comenzarLucha3:
                    ActivarCareto(AvatarMouth.Happy, AvatarEye.Laughing);
                    break;
                case cEstados.esquivaIzquierdaIda:
                    ActivarCareto(AvatarMouth.PhoneticEe, AvatarEye.Sleeping);
                    break;
                case cEstados.esquivaIzquierdaVuelta:
                    ActivarCareto(AvatarMouth.PhoneticEe, AvatarEye.Shocked);
                    break;
                case cEstados.esquivaDerechaIda:
                    ActivarCareto(AvatarMouth.PhoneticEe, AvatarEye.Sleeping);
                    break;
                case cEstados.esquivaDerechaVuelta:
                    ActivarCareto(AvatarMouth.PhoneticEe, AvatarEye.Shocked);
                    break;
                case cEstados.bloqueoAbajoIda:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Neutral);
                    break;
                case cEstados.bloqueoAbajoVuelta:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Neutral);
                    break;
                case cEstados.bloqueoAbajoBucle:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Neutral);
                    break;
                case cEstados.bloqueoArribaIda:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Neutral);
                    break;
                case cEstados.bloqueoArribaVuelta:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Neutral);
                    break;
                case cEstados.bloqueoArribaBucle:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Neutral);
                    break;
                case cEstados.circularIzquierdaIda:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.circularIzquierdaVuelta:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.circularDerechaIda:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.circularDerechaVuelta:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.diagonalIzquierdaArribaIda:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.diagonalIzquierdaArribaVuelta:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.diagonalDerechaArribaIda:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.diagonalDerechaArribaVuelta:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.diagonalIzquierdaAbajoIda:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.diagonalIzquierdaAbajoVuelta:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.diagonalDerechaAbajoIda:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.diagonalDerechaAbajoVuelta:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.ganchoDerechaIda:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.ganchoDerechaVuelta:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.punetazoRapidoIda:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.punetazoRapidoVuelta:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.contraataqueIzquierdaIda:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.contraataqueIzquierdaVuelta:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.contraataqueDerechaIda:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.contraataqueDerechaVuelta:
                    ActivarCareto(AvatarMouth.Surprised, AvatarEye.Angry);
                    break;
                case cEstados.victoriaIda:
                    ActivarCareto(AvatarMouth.Happy, AvatarEye.Laughing);
                    break;
                case cEstados.victoriaBucle:
                    ActivarCareto(AvatarMouth.Happy, AvatarEye.Laughing);
                    break;
                case cEstados.muerteSegura:
                    ActivarCareto(AvatarMouth.PhoneticAi, AvatarEye.Happy);
                    break;
                case cEstados.muerteSeguraCircularIzquierda:
                    ActivarCareto(AvatarMouth.PhoneticAi, AvatarEye.Happy);
                    break;
                case cEstados.muerteSeguraCircularDerecha:
                    ActivarCareto(AvatarMouth.PhoneticAi, AvatarEye.Happy);
                    break;
                case cEstados.muerto:
                case cEstados.antesDeComenzarLucha:
                default:
                    break;
            }
        }

        /// <summary>
        /// Starts the animation for the current state. Guard gets a random last argument from 25 to
        /// 34. muerto and the pre-fight hold start nothing, so the previous animation keeps
        /// playing.
        /// </summary>
        private void CambiarAnimacionEnBaseAEstado()
        {
            switch (estado)
            {
                case cEstados.guardia:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.guardia, false, (25 + dBase.random.Next(0, 10)));
                    break;
                case cEstados.cabezaIzquierda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.cabezaIzquierda, false, 45);
                    break;
                case cEstados.cabezaDerecha:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.cabezaDerecha, false, 45);
                    break;
                case cEstados.cabezaArriba:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.cabezaArriba, false, 45);
                    break;
                case cEstados.cabezaAtras:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.cabezaAtras, false, 45);
                    break;
                case cEstados.abdomenIzquierda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.abdomenIzquierda, false, 45);
                    break;
                case cEstados.abdomenDerecha:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.abdomenDerecha, false, 45);
                    break;
                case cEstados.pajaritosIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.pajaritosIda, false, 30);
                    break;
                case cEstados.pajaritosBucle:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.pajaritosBucle, false, 30);
                    break;
                case cEstados.pajaritosVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.pajaritosVuelta, false, 30);
                    break;
                case cEstados.caerse:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.caerse, false, 30);
                    break;
                case cEstados.quedarseEnSuelo:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.quedarseEnSuelo, false, 45);
                    break;
                case cEstados.levantarse:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.levantarse, false, 60);
                    break;
                case cEstados.comenzarLucha1:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.comenzarLucha1, false, 30);
                    break;
                case cEstados.comenzarLucha2:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.comenzarLucha2, false, 30);
                    break;
                case cEstados.comenzarLucha3:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.comenzarLucha3, false, 30);
                    break;
                case cEstados.esquivaIzquierdaIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.esquivaIzquierdaIda, false, 30);
                    break;
                case cEstados.esquivaIzquierdaVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.esquivaIzquierdaVuelta, false, 60);
                    break;
                case cEstados.esquivaDerechaIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.esquivaDerechaIda, false, 30);
                    break;
                case cEstados.esquivaDerechaVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.esquivaDerechaVuelta, false, 60);
                    break;
                case cEstados.bloqueoAbajoIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.bloqueoAbajoIda, false, 60);
                    break;
                case cEstados.bloqueoAbajoVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.bloqueoAbajoVuelta, false, 90);
                    break;
                case cEstados.bloqueoAbajoBucle:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.bloqueoAbajoBucle, false, 30);
                    break;
                case cEstados.bloqueoArribaIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.bloqueoArribaIda, false, 60);
                    break;
                case cEstados.bloqueoArribaVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.bloqueoArribaVuelta, false, 90);
                    break;
                case cEstados.bloqueoArribaBucle:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.bloqueoArribaBucle, false, 30);
                    break;
                case cEstados.circularIzquierdaIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.circularIzquierdaIda, false, 20);
                    break;
                case cEstados.circularIzquierdaVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.circularIzquierdaVuelta, false, 60);
                    break;
                case cEstados.circularDerechaIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.circularDerechaIda, false, 20);
                    break;
                case cEstados.circularDerechaVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.circularDerechaVuelta, false, 60);
                    break;
                case cEstados.diagonalIzquierdaArribaIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.diagonalIzquierdaArribaIda, false, 30);
                    break;
                case cEstados.diagonalIzquierdaArribaVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.diagonalIzquierdaArribaVuelta, false, 60);
                    break;
                case cEstados.diagonalDerechaArribaIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.diagonalDerechaArribaIda, false, 30);
                    break;
                case cEstados.diagonalDerechaArribaVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.diagonalDerechaArribaVuelta, false, 60);
                    break;
                case cEstados.diagonalIzquierdaAbajoIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.diagonalIzquierdaAbajoIda, false, 30);
                    break;
                case cEstados.diagonalIzquierdaAbajoVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.diagonalIzquierdaAbajoVuelta, false, 60);
                    break;
                case cEstados.diagonalDerechaAbajoIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.diagonalDerechaAbajoIda, false, 30);
                    break;
                case cEstados.diagonalDerechaAbajoVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.diagonalDerechaAbajoVuelta, false, 60);
                    break;
                case cEstados.ganchoDerechaIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.ganchoDerechaIda, false, 20);
                    break;
                case cEstados.ganchoDerechaVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.ganchoDerechaVuelta, false, 45);
                    break;
                case cEstados.punetazoRapidoIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.punetazoRapidoIda, false, 30);
                    break;
                case cEstados.punetazoRapidoVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.punetazoRapidoVuelta, false, 60);
                    break;
                case cEstados.contraataqueIzquierdaIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.contraataqueIzquierdaIda, false, 30);
                    break;
                case cEstados.contraataqueIzquierdaVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.contraataqueIzquierdaVuelta, false, 60);
                    break;
                case cEstados.contraataqueDerechaIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.contraataqueDerechaIda, false, 30);
                    break;
                case cEstados.contraataqueDerechaVuelta:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.contraataqueDerechaVuelta, false, 60);
                    break;
                case cEstados.victoriaIda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.victoriaIda, false, 30);
                    break;
                case cEstados.victoriaBucle:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.victoriaBucle, false, 30);
                    break;
                case cEstados.muerteSegura:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.muerteSegura, false, 30);
                    break;
                case cEstados.muerteSeguraCircularIzquierda:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.muerteSeguraCircularIzquierda, false, 30);
                    break;
                case cEstados.muerteSeguraCircularDerecha:
                    manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.muerteSeguraCircularDerecha, false, 30);
                    break;
                case cEstados.muerto:
                case cEstados.antesDeComenzarLucha:
                default:
                    break;
            }
        }

        /// <summary>
        /// Converts the current pose to world space and hangs the gloves on the hand bones, with
        /// the left glove 0.01 higher. It records the hand positions for the opponent's particles
        /// and emits super punch trails during wind-ups while this side's super punches are on. It
        /// also shows the question mark 2.4 above the head during shock and moves the birds.
        /// </summary>
        public void CalcularWorld()
        {
            cBase.BonesToWorldSpace(avatarRendererJugando.Renderer, manejadorAnimaciones.GetActualAnimationBoneTransforms(), bonesWorldSpace, avatarRendererJugando.Ready);

            guanteIzquierda.LocalWorld = Matrix.CreateTranslation(0.01f * Vector3.UnitY) * bonesWorldSpace[(int)AvatarBone.HandLeft];
            guanteDerecha.LocalWorld = bonesWorldSpace[(int)AvatarBone.HandRight];

            PosicionGuanteIzquierdo = bonesWorldSpace[(int)AvatarBone.HandLeft].Translation;
            PosicionGuanteDerecho = bonesWorldSpace[(int)AvatarBone.HandRight].Translation;

            // Each side's super punch flag in dBase decides whether this fighter's trails are
            // emitted.
            bool lanzarSuperHostia = false;
            if (this.dBase.SuperHostiasActivadasPrimerJugador == true && this.unPlayer == true)
                lanzarSuperHostia = true;
            if (this.dBase.SuperHostiasActivadasSegundoJugador == true && this.unPlayer == false)
                lanzarSuperHostia = true;

            if (lanzarSuperHostia == true)
            {
                if (EnAlgunAtaqueIzquierdoIda == true)
                {
                    superHostiasGuanteIzquierda.AddParticle(PosicionGuanteIzquierdo, Vector3.Zero);
                }
                if (EnAlgunAtaqueDerechoIda == true)
                {
                    superHostiasGuanteDerecha.AddParticle(PosicionGuanteDerecho, Vector3.Zero);
                }
            }
            if (this.TemporizadorEnShock.GetZero() == false)
            {
                interrogante.AddParticle(bonesWorldSpace[(int)AvatarBone.Head].Translation + 2.4f * Vector3.UnitY, Vector3.Zero);
            }

            // The birds spin 0.25° per millisecond, about 1440 ms per full turn, and wrap to 0
            // above 359°.
            rotacionPajaritos += 0.25f * 1 * dBase.GameTime.ElapsedGameTime.Milliseconds;
            if (rotacionPajaritos > 359)
                rotacionPajaritos = 0;
            // While the fighter is dizzy, the birds sink toward the head and shrink to the
            // avatar's scale of 5, stopping 1 above the head; otherwise they rise and grow to 22.
            // At 0.04 per millisecond, shrinking from 22 to 5 takes 425 ms.
            if (avatarApajarado == true)
            {
                escalaPajaritos -= this.velocidadBajadaSubidaPajaritos * dBase.GameTime.ElapsedGameTime.Milliseconds;
                if (escalaPajaritos <= this.escalaAvatar)
                    escalaPajaritos = this.escalaAvatar;
                posicionPajaritos -= this.velocidadBajadaSubidaPajaritos * dBase.GameTime.ElapsedGameTime.Milliseconds;
                if (posicionPajaritos <= 1f)
                    posicionPajaritos = 1f;
                this.worldPajaritos = Matrix.CreateRotationY(MathHelper.ToRadians(rotacionPajaritos)) * Matrix.CreateScale(escalaPajaritos) * Matrix.CreateTranslation(bonesWorldSpace[(int)AvatarBone.Head].Translation + posicionPajaritos * Vector3.UnitY);
            }
            else
            {
                escalaPajaritos += this.velocidadBajadaSubidaPajaritos * dBase.GameTime.ElapsedGameTime.Milliseconds;
                if (escalaPajaritos >= 22f)
                    escalaPajaritos = 22f;
                posicionPajaritos += this.velocidadBajadaSubidaPajaritos * dBase.GameTime.ElapsedGameTime.Milliseconds;
                if (posicionPajaritos >= 22f)
                    posicionPajaritos = 22f;
            }
            this.worldPajaritos = Matrix.CreateRotationY(MathHelper.ToRadians(rotacionPajaritos)) * Matrix.CreateScale(escalaPajaritos) * Matrix.CreateTranslation(bonesWorldSpace[(int)AvatarBone.Head].Translation + posicionPajaritos * Vector3.UnitY);
            this.pajaritos.LocalWorld = this.worldPajaritos;
        }

        /// <summary>
        /// Draws the fighter. It first restores the world saved by GenerateShadow, then shrinks
        /// every bone from index 37 to the last, except the hands, through
        /// dBase.EscalarHuesoAMinimo. The gloves and birds use the first player's camera. Any
        /// exception is swallowed, so a failed draw skips the rest of this fighter for that frame.
        /// </summary>
        public void Draw()
        {

            try
            {
                if (avatarRendererJugando.Ready == true)
                {
                    avatarRendererJugando.World = worldBeforeShadow;
                    for (int i = 37; i < AvatarRenderer.BoneCount; i++)
                    {
                        if (i == (int)AvatarBone.HandLeft)
                            continue;
                        if (i == (int)AvatarBone.HandRight)
                            continue;
                        dBase.EscalarHuesoAMinimo(manejadorAnimaciones, (AvatarBone)i);
                    }
                    // In solo FreeStyle the second fighter is drawn as the clown head instead of
                    // an avatar.
                    if (unPlayer == true || dBase.DosJugadores == true || dBase.TipoPartida != cTipoPartida.FreeStyle)
                        avatarRendererJugando.Draw(manejadorAnimaciones.CurrentBoneTransforms, manejadorAnimaciones.CustomExpression);
                     
                    // Each player's texture is applied to the gloves before drawing.
                    if (unPlayer == true || dBase.DosJugadores == true || dBase.TipoPartida != cTipoPartida.FreeStyle)
                    {
                        if (unPlayer == true)
                        {
                            guanteIzquierda.texture = dBase.TexturaGuantesPrimerJugador;
                            guanteDerecha.texture = dBase.TexturaGuantesPrimerJugador;
                        }
                        else
                        {
                            guanteIzquierda.texture = dBase.TexturaGuantesSegundoJugador;
                            guanteDerecha.texture = dBase.TexturaGuantesSegundoJugador;
                        }

                        guanteIzquierda.Draw(dBase.AvatarPrimerJugador.CameraView, dBase.AvatarPrimerJugador.CameraProjection);
                        guanteDerecha.Draw(dBase.AvatarPrimerJugador.CameraView, dBase.AvatarPrimerJugador.CameraProjection);
                        pajaritos.Draw(dBase.AvatarPrimerJugador.CameraView, dBase.AvatarPrimerJugador.CameraProjection);
                    }
                    //CABEZA PAYASO
                } 
                // In solo FreeStyle, the clown head stands in for the second fighter.
                if (unPlayer == false && dBase.DosJugadores == false && dBase.TipoPartida == cTipoPartida.FreeStyle)
                    payaso.Draw(dBase.AvatarPrimerJugador.CameraView, dBase.AvatarPrimerJugador.CameraProjection);
                superHostiasGuanteIzquierda.Draw();
                superHostiasGuanteDerecha.Draw();
                interrogante.Draw();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Draws the shadow pass. It saves the world, darkens the ambient light, aims the light
        /// from LightRotation, draws with world × shadow, and restores the colours. The world is
        /// left multiplied, and Draw restores it. At LightRotation 0, the light direction is
        /// normalize(7.5, 10, 0) = (0.6, 0.8, 0).
        /// </summary>
        public void GenerateShadow(Matrix View, Matrix Projection, Matrix shadow)
        {
            try
            {
                if (avatarRendererJugando.Ready == true)
                {
                    worldBeforeShadow = avatarRendererJugando.World;
                    if (unPlayer == true || dBase.DosJugadores == true || dBase.TipoPartida != cTipoPartida.FreeStyle)
                    {
                        avatarRendererJugando.AmbientLightColor = new Vector3(-10, -10, -10);
                        avatarRendererJugando.LightDirection = Vector3.Normalize(Vector3.Right * 7.5f * (float)Math.Cos(avatarRendererJugando.LightRotation) + Vector3.Forward * 15f * (float)Math.Sin(avatarRendererJugando.LightRotation) + Vector3.Up * 10f);
                        avatarRendererJugando.World = avatarRendererJugando.World * shadow;
                        avatarRendererJugando.Draw(manejadorAnimaciones.CurrentBoneTransforms, manejadorAnimaciones.CustomExpression);
                       avatarRendererJugando.AmbientLightColor = avatarRendererJugando.DefaultAmbientColor;
                        avatarRendererJugando.LightColor = avatarRendererJugando.DefaultLightColor;

                        guanteIzquierda.GenerateShadow(View, Projection, shadow);
                        guanteDerecha.GenerateShadow(View, Projection, shadow);
                        pajaritos.GenerateShadow(View, Projection, shadow);
                    }
                }
                if (unPlayer == false && dBase.DosJugadores == false && dBase.TipoPartida == cTipoPartida.FreeStyle)
                    payaso.GenerateShadow(View, Projection, shadow);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Draws the HUD in this order: power bar, health bar, then the rounds label.
        /// </summary>
        public void Draw2D()
        {
            fondoBarraPoder.Draw();
            fondoBarraVida.Draw();
            marcadorRondasGanadas.Draw();
        }

        /// <summary>
        /// Steps the layout back (izquierda) or forward around the four-layout ring.
        /// </summary>
        public void CambiarEsquemaControl(bool izquierda)
        {
            if (izquierda == true)
            {
                switch (EsquemaControl)
                {
                    case cEsquemaControl.A:
                        EsquemaControl = cEsquemaControl.D;
                        break;
                    case cEsquemaControl.B:
                        EsquemaControl = cEsquemaControl.A;
                        break;
                    case cEsquemaControl.C:
                        EsquemaControl = cEsquemaControl.B;
                        break;
                    case cEsquemaControl.D:
                        EsquemaControl = cEsquemaControl.C;
                        break;
                }
            }
            else
            {
                switch (EsquemaControl)
                {
                    case cEsquemaControl.A:
                        EsquemaControl = cEsquemaControl.B;
                        break;
                    case cEsquemaControl.B:
                        EsquemaControl = cEsquemaControl.C;
                        break;
                    case cEsquemaControl.C:
                        EsquemaControl = cEsquemaControl.D;
                        break;
                    case cEsquemaControl.D:
                        EsquemaControl = cEsquemaControl.A;
                        break;
                }
            }
        }

        /// <summary>
        /// Human path: reads the pad, then runs the state machine.
        /// </summary>
        private void UpdateAvatarMovementPrincipal()
        {
            this.CapturarEsquemaControl();
            UpdateAnimations();
        }

        /// <summary>
        /// Clears the per-frame inputs, lets the active layout fill them, then wipes the command if
        /// the fighter is locked out. defensaSeleccionada is not cleared up front; each layout sets
        /// it, or the lockout step does.
        /// </summary>
        private void CapturarEsquemaControl()
        {
            leftThumbStick = Vector2.Zero;
            rightThumbStick = Vector2.Zero;
            valorTriggerIzquierdo = 0;
            valorTriggerDerecho = 0;

            switch (EsquemaControl)
            {
                case cEsquemaControl.A:
                    CapturarEsquemaControl_A();
                    break;
                case cEsquemaControl.B:
                    CapturarEsquemaControl_B();
                    break;
                case cEsquemaControl.C:
                    CapturarEsquemaControl_C();
                    break;
                case cEsquemaControl.D:
                    CapturarEsquemaControl_D();
                    break;
            }

            ComprobarQueNoSePuedaGolpearYHayaQueResetearLaCaptura();
        }

        /// <summary>
        /// In the split or special camera the view is turned, so stick axes are swapped and
        /// mirrored per player. When defending, player one maps (x, y) to (-y, -x) and player two
        /// to (y, x); when attacking, the two mappings are swapped. With soloParaLaDefensa, only
        /// the defence remap applies. For example, player one defending with the stick to the
        /// right, (1, 0), gets (0, -1), a low block.
        /// </summary>
        private void AplicarCorreccionEjesNormalPorCamara(bool soloParaLaDefensa)
        {
            if (this.dBase.CameraEspecial == true || this.dBase.DosJugadores == true)
            {
                float xIzquierdo = this.leftThumbStick.X;
                float yIzquierdo = this.leftThumbStick.Y;
                if (this.defensaSeleccionada == true)
                {
                    if (this.unPlayer == true)
                    {
                        this.leftThumbStick.X = -yIzquierdo; // los ejes no son rectos, no los cambio del revés
                        this.leftThumbStick.Y = -xIzquierdo; // los ejes no son rectos, no los cambio del revés                        
                    }
                    else
                    {
                        this.leftThumbStick.X = yIzquierdo; // los ejes no son rectos, no los cambio del revés
                        this.leftThumbStick.Y = xIzquierdo; // los ejes no son rectos, no los cambio del revés
                    }
                }
                else if (soloParaLaDefensa == false)
                {
                    if (this.unPlayer == true)
                    {
                        this.leftThumbStick.X = yIzquierdo; // los ejes no son rectos, no los cambio del revés
                        this.leftThumbStick.Y = xIzquierdo; // los ejes no son rectos, no los cambio del revés
                    }
                    else
                    {
                        this.leftThumbStick.X = -yIzquierdo; // los ejes no son rectos, no los cambio del revés
                        this.leftThumbStick.Y = -xIzquierdo; // los ejes no son rectos, no los cambio del revés
                    }
                }
            }
        }

        /// <summary>
        /// Layout A: the left stick defends and the right stick attacks; the left stick wins when
        /// both are moved. The triggers zoom, the shoulders rotate the camera (the right one wins
        /// when both are held), and clicking the left stick fires the super punch.
        /// </summary>
        private void CapturarEsquemaControl_A()
        {
            valorTriggerIzquierdo = dBase.GamepadState(unPlayer).Triggers.Left;
            valorTriggerDerecho = dBase.GamepadState(unPlayer).Triggers.Right;
            intentarLanzarSuperPoder = dBase.GamepadState(unPlayer).Buttons.LeftStick == ButtonState.Pressed;

            rightThumbStick = Vector2.Zero;
            if (dBase.GamepadState(unPlayer).Buttons.LeftShoulder == ButtonState.Pressed)
                rightThumbStick.X = 1f;
            if (dBase.GamepadState(unPlayer).Buttons.RightShoulder == ButtonState.Pressed)
                rightThumbStick.X = -1f;

            if (TemporizadorSinPoderGolpear.GetZero() == true)
            {
                // Any deflection at all counts as movement.
                if (dBase.GamepadState(unPlayer).ThumbSticks.Left.Length() > 0)
                {
                    leftThumbStick = dBase.GamepadState(unPlayer).ThumbSticks.Left;
                    defensaSeleccionada = true;
                }
                else
                {
                    leftThumbStick = dBase.GamepadState(unPlayer).ThumbSticks.Right;
                    defensaSeleccionada = false;
                }

                GestionarActivacionSuperPoder();
            }

            this.AplicarCorreccionEjesNormalPorCamara(false);
        }

        /// <summary>
        /// Layout B works like A with the sticks swapped: the right stick defends and the left
        /// stick attacks.
        /// </summary>
        private void CapturarEsquemaControl_B()
        {
            valorTriggerIzquierdo = dBase.GamepadState(unPlayer).Triggers.Left;
            valorTriggerDerecho = dBase.GamepadState(unPlayer).Triggers.Right;
            intentarLanzarSuperPoder = dBase.GamepadState(unPlayer).Buttons.LeftStick == ButtonState.Pressed;

            rightThumbStick = Vector2.Zero;
            if (dBase.GamepadState(unPlayer).Buttons.LeftShoulder == ButtonState.Pressed)
                rightThumbStick.X = 1f;
            if (dBase.GamepadState(unPlayer).Buttons.RightShoulder == ButtonState.Pressed)
                rightThumbStick.X = -1f;

            if (TemporizadorSinPoderGolpear.GetZero() == true)
            {
                if (dBase.GamepadState(unPlayer).ThumbSticks.Right.Length() > 0)
                {
                    leftThumbStick = dBase.GamepadState(unPlayer).ThumbSticks.Right;
                    defensaSeleccionada = true;
                }
                else
                {
                    leftThumbStick = dBase.GamepadState(unPlayer).ThumbSticks.Left;
                    defensaSeleccionada = false;
                }

                GestionarActivacionSuperPoder();
            }

            this.AplicarCorreccionEjesNormalPorCamara(false);
        }

        /// <summary>
        /// Layout C: the left stick gives the direction, and holding A turns it into defence. The
        /// right stick rotates the camera, and its vertical axis stands in for the zoom triggers.
        /// </summary>
        private void CapturarEsquemaControl_C()
        {
            GamePadState gamePadState = dBase.GamepadState(unPlayer);
            if (gamePadState.ThumbSticks.Right.Y < 0)
                valorTriggerIzquierdo = Math.Abs(dBase.GamepadState(unPlayer).ThumbSticks.Right.Y);
            else
                valorTriggerDerecho = 0;

            gamePadState = dBase.GamepadState(unPlayer);
            if (gamePadState.ThumbSticks.Right.Y > 0)
                valorTriggerDerecho = Math.Abs(dBase.GamepadState(unPlayer).ThumbSticks.Right.Y);
            else
                valorTriggerDerecho = 0;

            intentarLanzarSuperPoder = dBase.GamepadState(unPlayer).Buttons.LeftStick == ButtonState.Pressed;
            rightThumbStick = dBase.GamepadState(unPlayer).ThumbSticks.Right;
            if (TemporizadorSinPoderGolpear.GetZero() == true)
            {
                leftThumbStick = dBase.GamepadState(unPlayer).ThumbSticks.Left;
                defensaSeleccionada = dBase.GamepadState(unPlayer).Buttons.A == ButtonState.Pressed;
                GestionarActivacionSuperPoder();
            }

            this.AplicarCorreccionEjesNormalPorCamara(false);
        }

        /// <summary>
        /// Layout D: moving the left stick defends. Otherwise buttons attack, and the first match
        /// in this order wins: X up-left, Y up-right, A down-left, B down-right, left shoulder the
        /// hook, right shoulder the quick punch, left trigger circular left, right trigger circular
        /// right. The right stick handles the camera.
        /// </summary>
        private void CapturarEsquemaControl_D()
        {
            GamePadState gamePadState = dBase.GamepadState(unPlayer);
            if (gamePadState.ThumbSticks.Right.Y < 0)
                valorTriggerIzquierdo = Math.Abs(dBase.GamepadState(unPlayer).ThumbSticks.Right.Y);
            else
                valorTriggerDerecho = 0;

            gamePadState = dBase.GamepadState(unPlayer);
            if (gamePadState.ThumbSticks.Right.Y > 0)
                valorTriggerDerecho = Math.Abs(dBase.GamepadState(unPlayer).ThumbSticks.Right.Y);
            else
                valorTriggerDerecho = 0;

            intentarLanzarSuperPoder = dBase.GamepadState(unPlayer).Buttons.LeftStick == ButtonState.Pressed;
            rightThumbStick = dBase.GamepadState(unPlayer).ThumbSticks.Right;
            defensaSeleccionada = false;
            if (TemporizadorSinPoderGolpear.GetZero() == true)
            {
                if (dBase.GamepadState(unPlayer).ThumbSticks.Left.Length() > 0)
                {
                    leftThumbStick = dBase.GamepadState(unPlayer).ThumbSticks.Left;
                    defensaSeleccionada = true;
                }

                if (defensaSeleccionada == false)
                {
                    if (dBase.GamepadState(unPlayer).Buttons.X == ButtonState.Pressed)
                    {
                        leftThumbStick.X = -1;
                        leftThumbStick.Y = 1;
                    }
                    else if (dBase.GamepadState(unPlayer).Buttons.Y == ButtonState.Pressed)
                    {
                        leftThumbStick.X = 1;
                        leftThumbStick.Y = 1;
                    }
                    else if (dBase.GamepadState(unPlayer).Buttons.A == ButtonState.Pressed)
                    {
                        leftThumbStick.X = -1;
                        leftThumbStick.Y = -1;
                    }
                    else if (dBase.GamepadState(unPlayer).Buttons.B == ButtonState.Pressed)
                    {
                        leftThumbStick.X = 1;
                        leftThumbStick.Y = -1;
                    }
                    else if (dBase.GamepadState(unPlayer).Buttons.LeftShoulder == ButtonState.Pressed)
                    {
                        leftThumbStick.X = 0;
                        leftThumbStick.Y = -1;
                    }
                    else if (dBase.GamepadState(unPlayer).Buttons.RightShoulder == ButtonState.Pressed)
                    {
                        leftThumbStick.X = 0;
                        leftThumbStick.Y = 1;
                    }
                    else if (dBase.GamepadState(unPlayer).Triggers.Left > 0)
                    {
                        leftThumbStick.X = -1;
                        leftThumbStick.Y = 0;
                    }
                    else if (dBase.GamepadState(unPlayer).Triggers.Right > 0)
                    {
                        leftThumbStick.X = 1;
                        leftThumbStick.Y = 0;
                    }
                }
                GestionarActivacionSuperPoder();
            }

            // Button attacks are already in screen terms, so only defence is remapped.
            this.AplicarCorreccionEjesNormalPorCamara(true);
        }

        /// <summary>
        /// Fires the super punch when the bar is full, the punch is requested, and the fighter is
        /// neither down nor dying. It arms this side's super punch timer at 4, plays one of two
        /// random sounds and empties the bar. The request is dropped either way.
        /// </summary>
        private void GestionarActivacionSuperPoder()
        {
            if (PoderSuperHostiaActivable == true && intentarLanzarSuperPoder == true && EnElSueloOMuriendo == false)
            {
                if (this.unPlayer == true)
                {
                    dBase.TemporizadorEnSuperHostiaPrimerJugador.ActualTime = 4f;
                    if (dBase.GetSorteoCincuentaPorCiento() == true)
                        dBase.SonidoIrATiempoBala1.RestartAndPlay();
                    else
                        dBase.SonidoIrATiempoBala2.RestartAndPlay();
                }
                else
                {
                    dBase.TemporizadorEnSuperHostiaSegundoJugador.ActualTime = 4f;
                    if (dBase.GetSorteoCincuentaPorCiento() == true)
                        dBase.SonidoIrATiempoBala1.RestartAndPlay();
                    else
                        dBase.SonidoIrATiempoBala2.RestartAndPlay();
                }
                ResetearPoderSuperHostia();
            }
            intentarLanzarSuperPoder = false;
        }

        /// <summary>
        /// A lockout wipes the command, so the state machine picks guard.
        /// </summary>
        private void ComprobarQueNoSePuedaGolpearYHayaQueResetearLaCaptura()
        {
            if (TemporizadorSinPoderGolpear.GetZero() == false)
            {
                leftThumbStick = Vector2.Zero;
                defensaSeleccionada = false;
            }
        }

        /// <summary>
        /// Places the first fighter. The basis of world is rebuilt from its forward axis, then the
        /// renderer gets scale, a turn and the ring offset applied on top of world. In the split or
        /// special camera it sits unturned at (-4, h, 3), 6 units from the opponent's (-4, h, -3).
        /// In the side view it sits at (2, h, 0) turned 90°, 6 units from the opponent's (-4, h,
        /// 0). Either way it is turned 180° from the opponent.
        /// </summary>
        private void CreatePrincipalWorld()
        {
            avatarForward = world.Forward;
            translate = Vector3.Zero;

            world.Forward = avatarForward;
            world.Right = Vector3.Cross(world.Forward, Vector3.Up);
            world.Right = Vector3.Normalize(world.Right);
            world.Up = Vector3.Cross(world.Right, world.Forward);
            world.Up = Vector3.Normalize(world.Up);

            if (avatarRendererJugando.Ready == true)
            {
                if (dBase.CameraEspecial == true || dBase.DosJugadores == true)
                {
                    avatarRendererJugando.World = Matrix.CreateScale(escalaAvatar) *
                                                  Matrix.CreateRotationY(MathHelper.ToRadians(0f)) * 
                                                  Matrix.CreateTranslation(new Vector3(-4f, alturaAvatar, 3f) + dBase.SplineRecorridoRing.GetActualPoint()) * 
                                                  world;
                }
                else
                {
                    avatarRendererJugando.World = Matrix.CreateScale(escalaAvatar) *
                                                  Matrix.CreateRotationY(MathHelper.ToRadians(90f)) * //para que esté lateral rotamos en el eje Y...
                                                  Matrix.CreateTranslation(new Vector3(2f, alturaAvatar, 0f) + dBase.SplineRecorridoRing.GetActualPoint()) * 
                                                  world;
                }
            }
        }

        /// <summary>
        /// First player's camera. In solo play with the normal camera, once the opponent is fully
        /// dead or the round is changing, the camera orbits at 0.001 rad per millisecond up to 270°
        /// while Fading grows. In other cases the triggers zoom and the right stick orbits between
        /// 60° and 120°, inverted when dBase.EjesInvertidos is set.
        /// </summary>
        private void HandleCameraInputPrincipal()
        {
            if ((AvatarContrario.MuertoDelTodo == true || AvatarContrario.CambiandoDeRonda == true) && dBase.DosJugadores == false && dBase.CameraEspecial == false)
            {
                cameraRotation += 0.001f * dBase.GameTime.ElapsedGameTime.Milliseconds;
                if (MathHelper.ToDegrees(cameraRotation) >= 270)
                    cameraRotation = GetRadians(270);
                Fading += 0.01f * dBase.GameTime.ElapsedGameTime.Milliseconds;
                if (cameraDistance > CameraMaxDistance)
                    cameraDistance = CameraMaxDistance;
                else if (cameraDistance < CameraMinDistance)
                    cameraDistance = CameraMinDistance;
            }
            else if (dBase.DosJugadores == true || dBase.CameraEspecial == true)
            {
                // Split or special camera: both heights are zero, the orbit is fixed at 90°, the
                // distance is 13, and there is no fade.
                alturaCamera = 0;
                alturaObjetivoCamera = 0;
                cameraRotation = GetRadians(90);
                cameraDistance = 13.0f;
                Fading = 1;
            }
            else
            {
                alturaCamera = 2;
                alturaObjetivoCamera = 4;
                cameraDistance += valorTriggerIzquierdo * 0.5f;
                cameraDistance -= valorTriggerDerecho * 0.5f;
                if (dBase.EjesInvertidos == false)
                    cameraRotation -= rightThumbStick.X * 0.031f;
                else
                    cameraRotation += rightThumbStick.X * 0.031f;
                if (cameraRotation >= GetRadians(limiteDerechaCameraRotation))
                    cameraRotation = GetRadians(limiteDerechaCameraRotation);
                if (cameraRotation <= GetRadians(limiteIzquierdaCameraRotation))
                    cameraRotation = GetRadians(limiteIzquierdaCameraRotation);
                // Fading grows with the distance from 90°. 105° gives 15 / 30 = 0.5, 60° or 120°
                // give 1, and near 90° the 0.2 floor applies.
                Fading = Math.Abs(MathHelper.ToDegrees(cameraRotation) - 90) / 30;
                if (Fading < 0.2f)
                    Fading = 0.2f;
                if (Fading > 1f)
                    Fading = 1f;
                if (MathHelper.ToDegrees(cameraRotation) > 359)
                    cameraRotation = GetRadians(0);
                if (MathHelper.ToDegrees(cameraRotation) < 0)
                    cameraRotation = GetRadians(359);
                if (cameraDistance > CameraMaxDistance)
                    cameraDistance = CameraMaxDistance;
                else if (cameraDistance < CameraMinDistance)
                    cameraDistance = CameraMinDistance;
            }
            
            // Orbit position: start at (0, d, d), tilt by cameraArc around X, turn by
            // cameraRotation around Y, then offset by world. With d = 9, the start point is (0, 9,
            // 9).
            cameraPosition = new Vector3(0, cameraDistance, cameraDistance);
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationX(cameraArc));
            cameraPosition = Vector3.Transform(cameraPosition, Matrix.CreateRotationY(cameraRotation));
            cameraPosition += world.Translation;

            // Looks from the orbit point, shifted to the ring point and raised by the target
            // height, toward world raised by alturaCamera plus half the distance.
            view = Matrix.CreateLookAt(cameraPosition + dBase.SplineRecorridoRing.GetActualPoint() + alturaObjetivoCamera * Vector3.UnitY, world.Translation + new Vector3(0, alturaCamera + cameraDistance / 2, 0), Vector3.Up);
            if (avatarRendererJugando.Ready == true)
            {
                // The renderer takes the first player's view and projection, which for this
                // instance are its own.
                avatarRendererJugando.View = dBase.AvatarPrimerJugador.view;
                avatarRendererJugando.Projection = dBase.AvatarPrimerJugador.projection;
            }
        }

        /// <summary>
        /// Converts degrees to radians as 2πd / 360, so 90 gives π/2.
        /// </summary>
        float GetRadians(float degree)
        {
            return ((2 * degree * MathHelper.Pi) / (360));
        }

        /// <summary>
        /// Position of world. UpdateMovement derives direction from it.
        /// </summary>
        public Vector3 AvatarPosition
        {
            get { return world.Translation; }
        }

        public Vector3 Direction
        {
            get { return direction; }
        }

        /// <summary>
        /// Fixed far clip distance exposed to other code.
        /// </summary>
        public int FarClip
        {
            get { return 100; }
        }

        /// <summary>
        /// Camera matrices built for the first player. CreateIAWorld and Draw use the first
        /// player's pair for both fighters.
        /// </summary>
        public Matrix CameraView
        {
            get { return view; }
        }

        public Matrix CameraProjection
        {
            get { return projection; }
        }

        public Matrix CameraWorld
        {
            get { return world; }
        }

        /// <summary>
        /// Reference screen size used by ConvertToOC.
        /// </summary>
        public int OriginalPPW
        {
            get { return 800; }
        }

        public int OriginalPPH
        {
            get { return 480; }
        }

        /// <summary>
        /// Maps a point from the 800 × 480 reference to 1024 × 768 and negates Y, so (400, 240)
        /// becomes (512, -384).
        /// </summary>
        public Vector2 ConvertToOC(Vector2 pos)
        {
            Vector2 posicion = pos;
            posicion.X = 1024f * pos.X / OriginalPPW;
            posicion.Y = -768f * pos.Y / OriginalPPH;
            return posicion;
        }

        /// <summary>
        /// Per-frame entry point. It is skipped for one frame when paused, while waiting for player
        /// two, and outside play. The order is: lock out while the opponent is down, read input and
        /// run the state machine, place the camera and world for this role, advance the animation,
        /// sample health loss, update direction and timers, refresh the HUD, then compute
        /// bone-based positions and particles.
        /// </summary>
        public void UpdateMovement()
        {
            if (todoBloqueadoPorPausa == false && dBase.EsperandoAPlayerDos == false && dBase.EstadosJuego == cEstadosJuego.jugando)
            {
                Vector3 previousPosition = this.AvatarPosition;

                // Re-armed on every frame the opponent is down or dying, so a downed fighter
                // cannot be hit and the lockout lasts 1 beyond the get-up.
                if (AvatarContrario.EnElSueloOMuriendo == true)
                    TemporizadorSinPoderGolpear.ActualTime = 1f;

                // The second fighter uses the human path in two-player games and the AI path
                // otherwise. Both paths place it with CreateIAWorld.
                if (unPlayer == true)
                {
                    UpdateAvatarMovementPrincipal();
                    this.HandleCameraInputPrincipal();
                    this.CreatePrincipalWorld();
                }
                else
                {
                    if (dBase.DosJugadores == true)
                    {
                        UpdateAvatarMovementPrincipal();
                        HandleCameraInputEnemigo();
                        CreateIAWorld();
                    }
                    else
                    {
                        UpdateAvatarMovementEnemigo();
                        HandleCameraInputEnemigo();
                        CreateIAWorld();
                    }
                }
                manejadorAnimaciones.Update();

                RegistarDiferencialesVida();

                // direction changes only on frames where the fighter moved, and is normalised.
                if (AvatarPosition != previousPosition)
                {
                    direction = AvatarPosition - previousPosition;
                    if (direction != Vector3.Zero)
                        direction.Normalize();
                }

                TemporizadorSinPoderGolpear.Update(dBase.GameTime);
                TemporizadorEnShock.Update(dBase.GameTime);

                UpdateOthers();
                CalcularWorld();

                this.superHostiasGuanteIzquierda.Update(dBase.GameTime);
                this.superHostiasGuanteDerecha.Update(dBase.GameTime);

                this.interrogante.Update();
            }
            todoBloqueadoPorPausa = false;
        }


        /// <summary>
        /// Every 0.25 interval, stores the health lost since the last sample in the next ring slot;
        /// gains store 0. A drop from 80 to 65 between samples stores 15, while the jump back up on
        /// getting up stores 0. The index advances before writing, so the first sample lands in
        /// slot 1.
        /// </summary>
        private void RegistarDiferencialesVida()
        {
            if (this.temporizadorEntreCapturasDeDiferencialDeVida.GetZero() == true)
            {
                int diferencial = this.vidaAnterior - this.vidaActual;
                this.vidaAnterior = this.vidaActual;
                this.indiceDiferencialVidaAGuardar++;
                if (this.indiceDiferencialVidaAGuardar >= NUM_DIFERENCIALES_VIDA_A_GUARDAR)
                    this.indiceDiferencialVidaAGuardar = 0;
                listaDiferencialesVida[this.indiceDiferencialVidaAGuardar] = diferencial;
                if (listaDiferencialesVida[this.indiceDiferencialVidaAGuardar] <= 0)
                    listaDiferencialesVida[this.indiceDiferencialVidaAGuardar] = 0;

                temporizadorEntreCapturasDeDiferencialDeVida.ActualTime = 0.25f;
            }

            this.temporizadorEntreCapturasDeDiferencialDeVida.Update(dBase.GameTime);
        }

        private void ResetearDiferencialesVida()
        {
            indiceDiferencialVidaAGuardar = 0;
            for (int i = 0; i < NUM_DIFERENCIALES_VIDA_A_GUARDAR; i++)
                listaDiferencialesVida[i] = 0;
        }

        /// <summary>
        /// Total of the stored losses. Reaching 40 makes the fighter dizzy.
        /// </summary>
        private int AcumuladoGolpesSeguidos
        {
            get
            {
                int acumulado = 0;
                for (int i = 0; i < NUM_DIFERENCIALES_VIDA_A_GUARDAR; i++)
                {
                    acumulado += listaDiferencialesVida[i];
                }
                return acumulado;
            }
        }

        public cEstados GetEstado()
        {
            return estado;
        }

        /// <summary>
        /// Adds twice d, clamped to 0 to 100. A weak hit (d = 1) adds 2, so 50 of them fill the
        /// bar; a strong hit adds 6 and a fatality 20.
        /// </summary>
        public void IncrementarPoderSuperHostia(int d)
        {
            poderSuperHostia += (2 * d);
            if (poderSuperHostia < 0)
                poderSuperHostia = 0;
            if (poderSuperHostia > 100)
                poderSuperHostia = 100;
        }

        /// <summary>
        /// Ready exactly when the bar is full.
        /// </summary>
        public bool PoderSuperHostiaActivable
        {
            get
            {
                return poderSuperHostia >= 100;
            }
        }

        private void ResetearPoderSuperHostia()
        {
            poderSuperHostia = 0;
        }

        /// <summary>
        /// Damage multiplier for this fighter: 3 while the opponent's super punches are active, 1
        /// otherwise. A 10-point punch then costs 30.
        /// </summary>
        private int GetMultiplicadorDecremento()
        {
            if (dBase.SuperHostiasActivadasPrimerJugador == true && this.unPlayer == false)
                return 3;
            else if (dBase.SuperHostiasActivadasSegundoJugador == true && this.unPlayer == true)
                return 3;
            return 1;
        }

        /// <summary>
        /// d sets the damage tier: ≤5 is weak, ≤10 medium, ≤15 strong, and above that a fatality.
        /// The tier sets the attacker's stats, the sound, the power gain, the crowd reaction and
        /// the vibration. During super punches only the special sound plays and no stats or power
        /// are added. In FreeStyle health is never reduced.
        /// </summary>
        private void DecrementarVida(int d)
        {
            // Outside super punches, stats and power go to the opponent, who is the attacker,
            // according to the damage tier. During super punches only the slow-motion sound plays.
            if (dBase.SuperHostiasActivadasPrimerJugador == false && dBase.SuperHostiasActivadasSegundoJugador == false)
            {
                if (d <= 5)
                {
                    this.AvatarContrario.Registro_NumGolpesDebilesRealizados++;
                    if(dBase.GetSorteoCincuentaPorCiento()==true)
                        dBase.SonidoPunetazoDebil1.RestartAndPlay();
                    else
                        dBase.SonidoPunetazoDebil2.RestartAndPlay();
                    AvatarContrario.IncrementarPoderSuperHostia(1);
                }
                else if (d <= 10)
                {
                    this.AvatarContrario.Registro_NumGolpesMediosRealizados++;
                    if(dBase.GetSorteoCincuentaPorCiento()==true)
                        dBase.SonidoPunetazoMedio1.RestartAndPlay();
                    else
                        dBase.SonidoPunetazoMedio2.RestartAndPlay();
                    AvatarContrario.IncrementarPoderSuperHostia(2);
                }
                else if (d <= 15)
                {
                    this.AvatarContrario.Registro_NumGolpesFuertesRealizados++;
                    if(dBase.GetSorteoCincuentaPorCiento()==true)
                        dBase.SonidoPunetazoFuerte1.RestartAndPlay();
                    else
                        dBase.SonidoPunetazoFuerte2.RestartAndPlay();
                    AvatarContrario.IncrementarPoderSuperHostia(3);
                }
                else
                {
                    this.AvatarContrario.Registro_NumGolpesFuertesRealizados++;
                    this.AvatarContrario.Registro_NumFatalitiesRealizados++;
                    dBase.SonidoPunetazoTiempoBala.RestartAndPlay();
                    AvatarContrario.IncrementarPoderSuperHostia(10);
                }
            }
            else
            {
                dBase.SonidoPunetazoTiempoBala.RestartAndPlay();
            }

            if (this.dBase.TipoPartida != cTipoPartida.FreeStyle)
            {
                // Health goes down by multiplier × d and never below 0.
                vidaActual -= GetMultiplicadorDecremento() * d;
                if (vidaActual < 0)
                    vidaActual = 0;
                // The crowd reaction grows with the tier: 2, 5, 15 and 100. The second argument
                // says whether the hit fighter is human-controlled.
                if (d <= 5)
                    dBase.ActivarAnimacionCelebracionAmigos(2f, (unPlayer == true || this.dBase.DosJugadores == true));
                else if (d <= 10)
                    dBase.ActivarAnimacionCelebracionAmigos(5f, (unPlayer == true || this.dBase.DosJugadores == true));
                else if (d <= 15)
                    dBase.ActivarAnimacionCelebracionAmigos(15f, (unPlayer == true || this.dBase.DosJugadores == true));
                else
                    dBase.ActivarAnimacionCelebracionAmigos(100f, (unPlayer == true || this.dBase.DosJugadores == true));
                // Vibration follows the tier, with a larger second value when the hit fighter is
                // human-controlled.
                if (this.dBase.VibracionActivada == true)
                {
                    if (unPlayer == true || this.dBase.DosJugadores == true)
                    {
                        if (d <= 5)
                            dBase.ActivarVibracion(0.15f, 0.5f);
                        else if (d <= 10)
                            dBase.ActivarVibracion(0.2f, 0.5f);
                        else if (d <= 15)
                            dBase.ActivarVibracion(0.25f, 0.5f);
                        else
                            dBase.ActivarVibracion(0.5f, 0.6f);
                    }
                    else
                    {
                        if (d <= 5)
                            dBase.ActivarVibracion(0.15f, 0.25f);
                        else if (d <= 10)
                            dBase.ActivarVibracion(0.2f, 0.25f);
                        else if (d <= 15)
                            dBase.ActivarVibracion(0.25f, 0.25f);
                        else
                            dBase.ActivarVibracion(0.5f, 0.3f);
                    }
                }
            }
        }

        /// <summary>
        /// Credits the opponent with a perfect if the opponent still has 100 health when this
        /// fighter goes down for good.
        /// </summary>
        private void ComprobarPerfect()
        {
            if (this.AvatarContrario.VidaCompleta == true)
                this.AvatarContrario.Registro_PerfectsConseguidos++;
        }

        public bool EnGuardia
        {
            get
            {
                return estado == cEstados.guardia;
            }
        }

        public void ResetAvatarPosition()
        {
            world.Translation = Vector3.Zero;
        }

        /// <summary>
        /// True when the fighter is down or at zero health. A fighter in a finisher or dead state
        /// counts through Muriendo.
        /// </summary>
        public bool EnElSueloOMuriendo
        {
            get
            {
                return EnElSuelo == true || Muriendo == true;
            }
        }

        /// <summary>
        /// Covers only falling, lying on the floor and getting up; finishers and muerto are not
        /// included.
        /// </summary>
        public bool EnElSuelo
        {
            get
            {
                return (this.estado == cEstados.caerse || this.estado == cEstados.quedarseEnSuelo || this.estado == cEstados.levantarse);
            }
        }

        /// <summary>
        /// True when health is at or below zero. It stays true on the floor until getting up
        /// restores health.
        /// </summary>
        public bool Muriendo
        {
            get
            {
                return this.vidaActual <= 0;
            }
        }

        /// <summary>
        /// True when the fighter is dead and the last animation has finished. The HUD fade and the
        /// victory camera wait for this.
        /// </summary>
        public bool MuertoDelTodo
        {
            get
            {
                return this.estado == cEstados.muerto && this.manejadorAnimaciones.EndState == true;
            }
        }

        public bool EnPajaritos
        {
            get
            {
                return (this.estado == cEstados.pajaritosIda || this.estado == cEstados.pajaritosBucle || this.estado == cEstados.pajaritosVuelta);
            }
        }

        public bool CambiandoDeRonda
        {
            get
            {
                return (this.estado == cEstados.cambioDeRonda || this.estado == cEstados.desdeCambioDeRonda || this.estado == cEstados.haciaCambioDeRonda);
            }
        }

        public int VidaRestante
        {
            get
            {
                return this.vidaActual;
            }
        }

        /// <summary>
        /// True only at the starting 100 health. The win-sound choice and perfects read it.
        /// </summary>
        public bool VidaCompleta
        {
            get
            {
                return this.vidaActual >= 100;
            }
        }

        /// <summary>
        /// Enters victory after the current animation ends. Repeat calls while already in victory
        /// are ignored.
        /// </summary>
        public void ActivarHaGanado()
        {
            if (this.estado != cEstados.victoriaIda && this.estado != cEstados.victoriaBucle)
                IrAEstado(cEstados.victoriaIda, true);
        }

        /// <summary>
        /// Prepares a new round. It picks a random intro, restores health to 100 (except for the
        /// first fighter in Survivor, who keeps it), clears dizziness, resets timers and the fall
        /// count, and refreshes the HUD. A solo opponent also gets a new AI profile and look.
        /// FreeStyle or forzarFondoNoRonda goes straight to guard with no banner; otherwise the
        /// banner shows and the pre-fight hold waits for it.
        /// </summary>
        public void ResetAvatar(bool forzarFondoNoRonda, bool vengoDeMenu)
        {
            // Next(0, 90) gives 0 to 89, so each intro has 30 chances in 90.
            int elegidoPrimerEstado = dBase.random.Next(0, 90);
            if (elegidoPrimerEstado < 30)
                this.IrAEstadoYPunto(cEstados.comenzarLucha1);
            else if (elegidoPrimerEstado < 60)
                this.IrAEstadoYPunto(cEstados.comenzarLucha2);
            else
                this.IrAEstadoYPunto(cEstados.comenzarLucha3);
            manejadorAnimaciones.Update();

            // In Survivor, the first fighter's health carries over from round to round.
            if ((this.dBase.TipoPartida != cTipoPartida.Survivor || this.unPlayer == false))
            {
                vidaActual = 100;
                vidaAnterior = vidaActual;
                vidaAnteriorParaResaltarBarra = vidaActual;
            }
            this.avatarApajarado = false;
            // FreeStyle, or a forced reset, skips the round banner and goes straight to guard.
            if (dBase.TipoPartida == cTipoPartida.FreeStyle || forzarFondoNoRonda == true)
            {
                estado = cEstados.guardia;
                dBase.FondoSiguienteRonda.Fading = 0f;
            }
            else
            {
                dBase.FondoSiguienteRonda.Fading = 1f;
                // && binds tighter than ||, so vengoDeMenu alone is enough to play the new-round
                // sound.
                if (dBase.TipoPartida != cTipoPartida.Exit 
                 && dBase.EstadosJuego != cEstadosJuego.resumen 
                 && dBase.EstadosJuego != cEstadosJuego.pausado 
                 && dBase.EstadosJuego != cEstadosJuego.menu 
                 || vengoDeMenu == true)
                    dBase.SonidoNuevaRonda.RestartAndPlay();
                estado = cEstados.antesDeComenzarLucha;
            }
            dBase.MarcadorRondaActual.SetValue(dBase.IndiceRondaActual + 1);
            // Uses the same digit-based placement of the round number as victoriaBucle.
            if(dBase.IndiceRondaActual + 1 < 10)
                dBase.MarcadorRondaActual.Position2D = new Vector2(595f, -384f);
            else if (dBase.IndiceRondaActual + 1 < 100)
                dBase.MarcadorRondaActual.Position2D = new Vector2(620f, -384f);
            else
                dBase.MarcadorRondaActual.Position2D = new Vector2(645f, -384f);

            // The round starts with a lockout of 1, no shock, 1 before the banner fades and 4
            // before the next round. The fall count and get-up speed return to their first-fall
            // values.
            TemporizadorSinPoderGolpear.ActualTime = 1f;
            TemporizadorEnShock.ActualTime = 0;
            temporizadorAntesDeQuitarFondoRonda.ActualTime = 1f;
            temporizadorParaSiguienteRonda.ActualTime = 4f;
            velocidadParaSalirDeCaida = 4f;
            numVecesCaido = 0;
            ForzarNuevoGolpeSiSePuede = false;

            indexBarraVida = 0;
            // A huge step runs the pulse to its end, so the bar starts at rest size.
            splineBarraVida.UpdateUntilEnd(999999);
            fondoBarraVida.Scale = splineBarraVida.GetActualPoint2D();
            if (this.dBase.TipoPartida == cTipoPartida.FreeStyle)
                fondoBarraVida.Fading = 0f;
            else
                fondoBarraVida.Fading = 1f;

            // Only TwoPlayers shows the win counts. The second player's label moves left as its
            // count gains digits: 602, 597, 587, 582.
            if (this.dBase.TipoPartida == cTipoPartida.TwoPlayers)
            {
                marcadorRondasGanadas.Fading = 1;
                marcadorRondasGanadas.Texto = numRondasGanadas.ToString() + " Win";
                if (this.unPlayer == false)
                {
                    if (numRondasGanadas < 10)
                        marcadorRondasGanadas.Position2D = new Vector2(602f, -125f);
                    else if (numRondasGanadas < 100)
                        marcadorRondasGanadas.Position2D = new Vector2(597f, -125f);
                    else if (numRondasGanadas < 1000)
                        marcadorRondasGanadas.Position2D = new Vector2(587f, -125f);
                    else if (numRondasGanadas < 10000)
                        marcadorRondasGanadas.Position2D = new Vector2(582f, -125f);
                }
            }
            else
            {
                marcadorRondasGanadas.Fading = 0;
            }

            intentarLanzarSuperPoder = false;

            // A solo opponent gets a new random look each round.
            if (dBase.TipoPartida != cTipoPartida.TwoPlayers && this.unPlayer == false)
                avatarRendererJugando.ForceRandom();

            dBase.PorcentajeColorRTT = 1;

            ResetearDiferencialesVida();
            this.AsignarNuevaIAAleatoria();
        }

        /// <summary>
        /// Picks any of the AI profiles for the second fighter; the first fighter has none.
        /// </summary>
        private void AsignarNuevaIAAleatoria()
        {
            if (this.unPlayer == false)
            {
                int nuevoIndiceIA = dBase.random.Next(0, this.listaIAs.Count);
                if (nuevoIndiceIA >= listaIAs.Count)
                    nuevoIndiceIA = 0;
                this.IAActual = listaIAs[nuevoIndiceIA];
            }
        }

        /// <summary>
        /// Call this before UpdateMovement to skip that one update.
        /// </summary>
        public void BloquearPorPausa()
        {
            todoBloqueadoPorPausa = true;
        }

        public void DibujarEnDebugAcumuladoGolpes()
        {
        }

        /// <summary>
        /// Points: 5 per weak hit, 15 per medium, 30 per strong, 50 per fatality and 100 per
        /// perfect. A fatality also counts as strong, so it earns 80. For example, 10 weak, 4
        /// medium, 2 strong and 1 fatality give 50 + 60 + 3 × 30 + 50 = 250.
        /// </summary>
        private int GetScore()
        {
            int puntos = 0;
            puntos += 5 * Registro_NumGolpesDebilesRealizados;
            puntos += 15 * Registro_NumGolpesMediosRealizados;
            puntos += 30 * Registro_NumGolpesFuertesRealizados;
            puntos += 50 * Registro_NumFatalitiesRealizados;
            puntos += 100 * Registro_PerfectsConseguidos;
            return puntos;
        }

        /// <summary>
        /// Saves the score as a highscore, then builds the multi-line summary that GetStringResumen
        /// returns.
        /// </summary>
        public void GuardarHighscoreYCalcularStringResumen()
        {
            dBase.AvatarPunch.GuardarNuevoHighscore(this.GetScore());
            textoResumen = "";
            textoResumen += "Weak punches: " + Registro_NumGolpesDebilesRealizados.ToString() + " ... " + (5 * Registro_NumGolpesDebilesRealizados).ToString() + " points";
            textoResumen += "\nHalf punches: " + Registro_NumGolpesMediosRealizados.ToString() + " ... " + (15 * Registro_NumGolpesMediosRealizados).ToString() + " points";
            textoResumen += "\nStrong punches: " + Registro_NumGolpesFuertesRealizados.ToString() + " ... " + (30 * Registro_NumGolpesFuertesRealizados).ToString() + " points";
            textoResumen += "\nSpectacular finishes: " + Registro_NumFatalitiesRealizados.ToString() + " ... " + (50 * Registro_NumFatalitiesRealizados).ToString() + " points";
            textoResumen += "\nPerfect Fights: " + Registro_PerfectsConseguidos.ToString() + " ... " + (100 * Registro_PerfectsConseguidos).ToString() + " points";
            textoResumen += "\n-----------------------------------------------";
            textoResumen += "\nFINAL SCORE: " + GetScore().ToString() + " POINTS";

        }

        public string GetStringResumen()
        {
            return textoResumen;
        }

        /// <summary>
        /// Clears the match record, health, wins and power. State, timers and the HUD are left to
        /// ResetAvatar.
        /// </summary>
        public void ReseteoTotalPorEstarEnMenu()
        {
            Registro_NumGolpesDebilesRealizados = 0;
            Registro_NumGolpesMediosRealizados = 0;
            Registro_NumGolpesFuertesRealizados = 0;
            Registro_NumFatalitiesRealizados = 0;
            Registro_PerfectsConseguidos = 0;

            vidaActual = 100;
            vidaAnterior = vidaActual;
            vidaAnteriorParaResaltarBarra = vidaActual;

            numRondasGanadas = 0;

            ResetearPoderSuperHostia();
        }
    }
}
