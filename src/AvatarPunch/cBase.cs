/*
 * Acts as the shared hub that the game's components receive as `this`, holding input, timing, HUD
 * overlays, sounds, particles and helper math in one place. The constructor builds the render
 * states and loads textures, splines, overlays and sounds, so the graphics device and content
 * manager must be ready before it runs. Each frame, the GameTime property must be assigned before
 * Update runs, because the setter scales the clock by the bullet-time factor and Update reads it
 * everywhere. Update then handles a second player joining or leaving, advances avatar loading,
 * timers, overlay fades, looping sounds and celebration particles, and finishes with pad vibration
 * and the sound manager.
 */
using EasyStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using System;
using System.Collections.Generic;
using SkinnedModel;

namespace AvatarPunch
{
    public class cBase
    {
        public AvatarPunch AvatarPunch;

        public Game game;
        public SpriteBatch spriteBatch;

        public cSoundManager SoundManager;

        public bool startApretadoEIndiceSeleccionado;
        /// <summary>
        /// Default-constructed pad state with nothing pressed; returned for the second player while
        /// no second pad has joined, so their input reads as idle.
        /// </summary>
        public GamePadState gamepadNeutralState = new GamePadState();

        /// <summary>
        /// Current and previous pad states for the first player, read back through GamepadState and
        /// GamepadLastState.
        /// </summary>
        public GamePadState gamepadStatePJ;
        public GamePadState gamepadLastStatePJ;

        /// <summary>
        /// Current and previous pad states for the second player; these are ignored while the
        /// second player's index equals the first player's.
        /// </summary>
        public GamePadState gamepadStateSJ;
        public GamePadState gamepadLastStateSJ;


        public Random random = new Random();

        public AvatarPunch.cTipoPartida TipoPartida;
        /// <summary>
        /// Difficulty starts at normal and the game state starts in the menu.
        /// </summary>
        public AvatarPunch.cDificultad Dificultad = AvatarPunch.cDificultad.normal;

        public AvatarPunch.cEstadosJuego EstadosJuego = AvatarPunch.cEstadosJuego.menu;

        public cAvatarIntrodduccionManual AvatarIntroduccionManual;
        public cAvatarMenu AvatarMenu;
        
        public cAvatar AvatarPrimerJugador;
        public cAvatar AvatarSegundoJugador;
        /// <summary>
        /// Raised whenever the second player joins, leaves, or their signed-in status no longer
        /// matches whether their avatar is random; this class only sets it.
        /// </summary>
        public bool RecalcularAvatarSegundoJugador;


        public bool SeHaHechoUnDraw;

        public List<cAmigoAvatar> ListaAmigosAvatar = new List<cAmigoAvatar>();

        public List<Entity> scene = new List<Entity>();


        #region Fog

        // The fog is used to fade the graphics into the background.
        public bool FogEnabled;
        /// <summary>
        /// Built once in the constructor and pushed to the device by SetBSAndSS.
        /// </summary>
        public BlendState GenericBlendState;
        public SamplerState GenericSamplerState;
        
        #endregion
        
        #region Controls

        public bool StartApretado;
        public bool EjesInvertidos;
        public bool VibracionActivada = true;

        #endregion
        
        #region Guardado y Recuperacion

        public PlayerSaveDevice PlayerSaveDevice;

        public bool NoSaves = false;
        public bool SaveDeviceSelected;
        public string FilesContainer = "APContainer_9000";
        public string SaveGameFileName = "AP_9000";

        
        #endregion

        public cSpline SplineRecorridoRing;
        /// <summary>
        /// Holds the bullet-time-scaled clock; it is written only through the GameTime setter,
        /// never stored raw.
        /// </summary>
        GameTime gameTime;

        public cTextWriter ManejadorDeTextoDebug;
        public cTextWriter ManejadorDeTextoSegundoPlayer;


        #region Escenario

        public TextureCube TexturaEnviroment;


        #endregion

        #region Blur

        public GaussianBlur gaussianBlurNormal;
        public RenderTarget2D renderTarget1Normal;
        public RenderTarget2D renderTarget2Normal;

        public GaussianBlur gaussianBlurShadows;
        public RenderTarget2D renderTarget1Shadows;
        public RenderTarget2D renderTarget2Shadows;

        public GaussianBlur gaussianBlurMenu;
        public RenderTarget2D renderTarget1Menu;
        public RenderTarget2D renderTarget2Menu;

        public int BLUR_RADIUS_NORMAL = 6;
        public float BLUR_AMOUNT_NORMAL = 2.0f;

        public int BLUR_RADIUS_SHADOWS = 9;
        public float BLUR_AMOUNT_SHADOWS = 0.5f;

        public int BLUR_RADIUS_MENU = 9;
        public float BLUR_AMOUNT_MENU = 0.5f;

        #endregion
        
        #region Offscreen

        public cAvatar ActualDrawingCamera;

        #endregion

        #region Objetos de pantalla

        public cOstiaFuerte OstiaFuerte;
        public cOstiaDebil OstiaDebil;
        public cOstiaFallida OstiaFallida;

        public cCypher2D MarcadorAlgunoEnElSuelo;
        /// <summary>
        /// Milliseconds since the floor counter last changed value; Update caps it at 600 and
        /// starts fading the counter once it gets there.
        /// </summary>
        float contadorAntesDeDecrementarMarcadorAlgunoEnElSuelo = 0;
        /// <summary>
        /// Drives the counter's scale from 90 up to 200 and back to 90 each time a new value
        /// arrives.
        /// </summary>
        cSpline splineMarcadorAlgunoEnElSuelo;
        /// <summary>
        /// Starts at -1 so the first value passed to NuevoValorMarcadorAlgunoEnElSuelo always
        /// counts as a change.
        /// </summary>
        int valorAnteriorMarcadorAlgunoEnElSuelo = -1;

        public cObject2D FondoTimeOut;
        public cObject2D FondoKO;
        public cObject2D FondoPerfect;

        public cObject2D FondoSiguienteRonda;
        public cCypher2D MarcadorRondaActual;
        public int IndiceRondaActual = 0;

        public cObject2D FondoBotonA1;
        public cObject2D FondoBotonA2;
        /// <summary>
        /// Milliseconds since ActivarFondoBotonA was last called; the A-button prompts fade only
        /// once this passes 600.
        /// </summary>
        float contadorAntesDeDecrementarBotonA = 0;

        public cObject2D FondoSalirDeCaida;
        /// <summary>
        /// Both lists get 21 textures in the constructor, so valid indices run from 0 to 20.
        /// </summary>
        public List<Texture2D> ListaTexturasBarraVida = new List<Texture2D>();
        List<Texture2D> ListaTexturasSalirDeCaida = new List<Texture2D>();


        /// <summary>
        /// Cycles from 0 to 900 ms in Update; ActivarFondoBotonA picks one of two button images by
        /// comparing it with 450.
        /// </summary>
        float parpadeoBotonA = 0;
        /// <summary>
        /// Current rumble strength, eased toward factorVibracionMaximo while the vibration timer
        /// runs and back to 0 once it stops.
        /// </summary>
        float factorVibracion = 0;
        float factorVibracionMaximo = 0.2f;

        public bool CameraEspecial;


        public bool DosJugadores = false;
        public cObject2D FondoEsperandoAPlayerDos;



        #endregion

        #region Escenario

        public int RelacionResBase = 1;

        public Vector3 lightDirection = new Vector3(-0.75f, 0.50f, 0.50f);

        #endregion

        #region Tiempo Bala

        cTimer temporizadorEnTiempoBala = new cTimer();
        /// <summary>
        /// Multiplier applied to the game clock by the GameTime setter; Update restores it to 1.0
        /// once the bullet-time timer reaches zero.
        /// </summary>
        float factorTiempoBala = 1.0f;
        #endregion

        #region Vibracion Mando

        cTimer temporizadorVibracionMando = new cTimer();

        #endregion

        #region SuperHostia

        public cTimer TemporizadorParaAsegurarseQueTodosLosAvataresEstanReady = new cTimer();

        public cTimer TemporizadorEnSuperHostiaPrimerJugador = new cTimer();
        public cTimer TemporizadorEnSuperHostiaSegundoJugador = new cTimer();

        #endregion

        #region Colores del escenario

        /// <summary>
        /// Fraction of the scene colour; starts at full strength.
        /// </summary>
        public float PorcentajeColorRTT = 1.0f;
        #endregion

        #region Paneles movientes

        public Vector3 FogColor = Color.Black.ToVector3();
        /// <summary>
        /// Fog blends from FogStart to FogEnd, so between 20 and 60 units with these defaults.
        /// </summary>
        public float FogStart = 20f;
        public float FogEnd = 60f;

        #endregion

        #region Texturas de los guantes

        public List<Texture2D> ListaTexturasGuante = new List<Texture2D>();

        /// <summary>
        /// -1 means no glove has been picked yet; the texture properties below throw until
        /// AsignarNuevasTexturasGuantes has run.
        /// </summary>
        int IndiceGuantePrimerJugador = -1;
        int IndiceGuanteSegundoJugador = -1;


        /// <summary>
        /// Reading this before a glove index is assigned indexes the list with -1, which makes
        /// List&lt;T&gt; throw ArgumentOutOfRangeException.
        /// </summary>
        public Texture2D TexturaGuantesPrimerJugador
        {
            get {
                return ListaTexturasGuante[IndiceGuantePrimerJugador];
            }
        }

        public Texture2D TexturaGuantesSegundoJugador
        {
            get
            {
                return ListaTexturasGuante[IndiceGuanteSegundoJugador];
            }
        }

        /// <summary>
        /// The first player's glove is picked once and then kept on later calls, while the second
        /// player's is drawn again every call until it differs from the first. Random.Next(0, 12)
        /// returns 0 to 11, matching the 12 glove textures loaded in the constructor. Because only
        /// 1 of 12 values collides, the retry loop almost always ends within a few draws.
        /// </summary>
        public void AsignarNuevasTexturasGuantes()
        {
            if (IndiceGuantePrimerJugador == -1)
            {
                IndiceGuantePrimerJugador = random.Next(0, 12);
            }

            if (IndiceGuantePrimerJugador > 11)
            {
                IndiceGuantePrimerJugador = 0;
            }

            IndiceGuanteSegundoJugador = random.Next(0, 12);
            if (IndiceGuanteSegundoJugador > 11)
            {
                IndiceGuanteSegundoJugador = 0;
            }
            while (IndiceGuanteSegundoJugador == IndiceGuantePrimerJugador)
            {
                IndiceGuanteSegundoJugador = random.Next(0, 12);
                if (IndiceGuanteSegundoJugador > 11)
                {
                    IndiceGuanteSegundoJugador = 0;
                }
            }
        }

        /// <summary>
        /// Random.Next(0, 100) returns 0 to 99, and exactly 50 of those values are below 50, which
        /// gives an even split.
        /// </summary>
        public bool GetSorteoCincuentaPorCiento()
        {
            return random.Next(0, 100) < 50;
        }

        #endregion

        #region Particulas celebracion

        public cParticulasCelebracion ParticulaCelebracion;
        public cTimer TemporizadorParticulasFiesta = new cTimer();
        public List<ParticleSystem3D> ListaParticulasCelebracionPequenas = new List<ParticleSystem3D>();

        #endregion

        #region Escenarios

        public List<string> ListaNombresEscenarios = new List<string>();

        #endregion

        #region Sonidos

        public cSound MusicaMenu;
        public List<cSound> ListaMusicas = new List<cSound>();
        public int IndiceMusicaActual = 0;



        public cSound SonidoTiempoAcabandose;
        public cSound SonidoCambioSeleccion;
        public cSound SonidoInicioDePartida;


        public cSound SonidoGolpeAlAire;
        public cSound SonidoPunetazoDebil1;
        public cSound SonidoPunetazoDebil2;
        public cSound SonidoPunetazoMedio1;
        public cSound SonidoPunetazoMedio2;
        public cSound SonidoPunetazoFuerte1;
        public cSound SonidoPunetazoFuerte2;

        public cSound SonidoPunetazoTiempoBala;
        public cSound SonidoIrATiempoBala1;
        public cSound SonidoIrATiempoBala2;
        public cSound SonidoVolverDeTiempoBala;

        public cSound SonidoAmigosAlegres1;
        public cSound SonidoAmigosAlegres2;
        public cSound SonidoAmigosAlegres3;

        public cSound SonidoAmigosEnfadados1;
        public cSound SonidoAmigosEnfadados2;
        public cSound SonidoAmigosEnfadados3;


        public cSound SonidoCaida1;
        public cSound SonidoCaida2;

        public cSound SonidoPajaritos;
        public cSound SonidoKO;
        public cSound SonidoPerfect;
        public cSound SonidoYouLoose;
        public cSound SonidoNuevaRonda;
        public cSound SonidoCuentaAtras;
        public cSound SonidoSePulsarBotonA;


        #endregion

        #region Partida

        public cSpline SplinePosicionMenuBase;
        public cSpline SplinePosicionMenuCuerdas;

        #endregion

        #region Capturar a segundo player

        public cAvatarRenderer AvatarRendererPrimerJugador;
        public cAvatarRenderer AvatarRendererSegundoJugador;

        public PlayerIndex PlayerIndexPrimerJugador
        {
            get
            {
                return AvatarRendererPrimerJugador.PlayerIndex;
            }
            set
            {
                AvatarRendererPrimerJugador.PlayerIndex = value;
            }
        }
        public PlayerIndex PlayerIndexSegundoJugador
        {
            get
            {
                return AvatarRendererSegundoJugador.PlayerIndex;
            }
            set
            {
                AvatarRendererSegundoJugador.PlayerIndex = value;
            }
        }

        /// <summary>
        /// Zeroing both timers makes both SuperHostiasActivadas properties false right away; if a
        /// super punch was active, the next Update sees the change and plays the
        /// return-from-bullet-time sound.
        /// </summary>
        public void CancelarCualquierTipoDeSuperHostia()
        {
            TemporizadorEnSuperHostiaPrimerJugador.ActualTime = 0;
            TemporizadorEnSuperHostiaSegundoJugador.ActualTime = 0;
        }

        /// <summary>
        /// True while the player's super-punch timer still has time left; Update counts it down
        /// every frame.
        /// </summary>
        public bool SuperHostiasActivadasPrimerJugador
        {
            get
            {
                return !TemporizadorEnSuperHostiaPrimerJugador.GetZero();
            }
        }

        public bool SuperHostiasActivadasSegundoJugador
        {
            get
            {
                return !TemporizadorEnSuperHostiaSegundoJugador.GetZero();
            }
        }


        /// <summary>
        /// The second player counts as not joined while their index equals the first player's,
        /// because UpdateCapturaSegundoPlayer resets it that way on leaving. In that case the
        /// neutral state comes back, so callers never see the first player's pad twice.
        /// </summary>
        public GamePadState GamepadState(bool primerJugador)
        {
            if (primerJugador)
            {
                return gamepadStatePJ;
            }
            else
            {
                if (PlayerIndexSegundoJugador == PlayerIndexPrimerJugador)
                {
                    return gamepadNeutralState;
                }
                return gamepadStateSJ;
            }
        }

        /// <summary>
        /// Uses the same join rule as GamepadState, so edge detection (current against last) for an
        /// unjoined second player always sees no change.
        /// </summary>
        public GamePadState GamepadLastState(bool primerJugador)
        {
            if (primerJugador)
            {
                return gamepadLastStatePJ;
            }
            else
            {
                if (PlayerIndexSegundoJugador == PlayerIndexPrimerJugador)
                {
                    return gamepadNeutralState;
                }
                return gamepadLastStateSJ;
            }
        }

        #endregion

        #region Particulas celebracion amigos

        /// <summary>
        /// Each friend starts celebrating when a roll of 0 to 99 is at most probabilidad. With
        /// probabilidad 30, for example, 31 of 100 outcomes pass, and even 0 still passes one time
        /// in 100. One sound roll is shared by both branches: the value runs 0 to 89, so the
        /// thresholds 33 and 66 pick the three clips 33, 33 and 24 times out of 90. Cheering always
        /// plays when porNosotros is set; otherwise an angry clip plays only on a separate 5-in-100
        /// roll.
        /// </summary>
        public void ActivarAnimacionCelebracionAmigos(float probabilidad, bool porNosotros)
        {
            for (int i = 0; i < ListaAmigosAvatar.Count; i++)
            {
                if (random.Next(0, 100) <= probabilidad)
                {
                    ListaAmigosAvatar[i].ActivarCelebracion(true);
                }
			}

            float valor = random.Next(0, 90);
            if (porNosotros)
            {
                if (valor < 33) { SonidoAmigosAlegres1.Play(); }
                else if (valor < 66) { SonidoAmigosAlegres2.Play(); }
                else { SonidoAmigosAlegres3.Play(); }
            }else{
                if (random.Next(0, 100) < 5)
                {
                    if (valor < 33) { SonidoAmigosEnfadados1.Play(); }
                    else if (valor < 66) { SonidoAmigosEnfadados2.Play(); }
                    else { SonidoAmigosEnfadados3.Play(); }
                }
            }
        }

        #endregion

        #region Funciones vibracion y tiempoBala

        /// <summary>
        /// A new request wins only when no vibration is running or it is stronger than the last
        /// accepted one; a weaker request during an active vibration is dropped. The accepted
        /// factor then becomes the ceiling that UpdateVibracionMando eases toward.
        /// </summary>
        public void ActivarVibracion(float tiempo, float factor)
        {
            if (temporizadorVibracionMando.GetZero() || factor > factorVibracionMaximo)
            {
                temporizadorVibracionMando.ActualTime = tiempo;
                factorVibracionMaximo = factor;
            }
        }

        /// <summary>
        /// The speed stays in effect until the timer runs out, because Update resets
        /// factorTiempoBala to 1.0 only once temporizadorEnTiempoBala reads zero.
        /// </summary>
        public void ActivarTiempoBala(float velocidad, float tiempo)
        {
            factorTiempoBala = velocidad;
            temporizadorEnTiempoBala.ActualTime = tiempo;
        }

        /// <summary>
        /// The setter stores a copy of the incoming clock with total and elapsed ticks both
        /// multiplied by factorTiempoBala. At 0.25, for example, a 16 ms frame becomes 4 ms, so
        /// every timer, fade and particle system fed from this property slows down together.
        /// </summary>
        public GameTime GameTime
        {
            get
            {
                return gameTime;
            }
            set
            {
                gameTime = new GameTime(new TimeSpan((long)(value.TotalGameTime.Ticks * factorTiempoBala)), new TimeSpan((long)(value.ElapsedGameTime.Ticks * factorTiempoBala)));
            }
        }

        /// <summary>
        /// While the timer runs, strength rises by elapsed/1000 per frame; after it ends, it falls
        /// by elapsed/400, so the fall is 2.5 times faster. With 16 ms frames that is +0.016 and
        /// -0.04 per frame. The value is clamped to the range 0 to factorVibracionMaximo and sent
        /// to the first player's pad only.
        /// </summary>
        private void UpdateVibracionMando(GameTime gameTime)
        {
            if (temporizadorVibracionMando.GetZero())
            {
                factorVibracion -= gameTime.ElapsedGameTime.Milliseconds / 400.0f;
            }
            else
            {
                factorVibracion += gameTime.ElapsedGameTime.Milliseconds / 1000.0f;
                temporizadorVibracionMando.Update(gameTime);
            }
            if (factorVibracion > factorVibracionMaximo)
            {
                factorVibracion = factorVibracionMaximo;
            }
            if (factorVibracion < 0)
            {
                factorVibracion = 0;
            }
            GamePad.SetVibration(PlayerIndexPrimerJugador, factorVibracion, factorVibracion);
        }
        #endregion

        #region Funciones activar elementos pantalla

        /// <summary>
        /// unPlayer selects the left anchor at x 124; otherwise the prompt goes on the right at x
        /// 900.
        /// </summary>
        public void ActivarFondoBotonA(bool unPlayer, float cantidadActual, float cantidadMaxima)
        {
            if (unPlayer)
            {
                FondoBotonA1.Position = new Vector2(124, -384);
                FondoBotonA2.Position = new Vector2(124, -384);
                FondoSalirDeCaida.Position = new Vector2(124, -310);
            }
            else
            {
                FondoBotonA1.Position = new Vector2(900, -384);
                FondoBotonA2.Position = new Vector2(900, -384);
                FondoSalirDeCaida.Position = new Vector2(900, -310);
            }
            // The bar index is the fill ratio scaled to 0 to 20, but divided by 1.1 times the
            // maximum so a full value doesn't reach the top frame. For example, actual equal to
            // max gives 1/1.1 ≈ 0.909, times 20 gives 18; half of max gives 9. The clamp keeps the
            // index inside the 21 loaded textures.
            float factorFondo = cantidadActual / (1.1f * cantidadMaxima);
            int indiceFondo = (int)(20 * factorFondo);
            if (indiceFondo < 0)
            {
                indiceFondo = 0;
            }
            else if (indiceFondo > 20)
            {
                indiceFondo = 20;
            }
            FondoSalirDeCaida.Texture = ListaTexturasSalirDeCaida[indiceFondo];
            FondoSalirDeCaida.Fading = 1.0f;
            // Keeps the prompt fully visible for 600 ms before Update starts fading it out.
            contadorAntesDeDecrementarBotonA = 0;

            // The sound is restarted only when it has stopped, so calling this every frame doesn't
            // restart it over and over.
            if (!SonidoSePulsarBotonA.IsPlaying)
            {
                SonidoSePulsarBotonA.RestartAndPlay();
            }
            
            // parpadeoBotonA wraps every 900 ms, so the two button images swap every 450 ms and
            // give a blinking press prompt.
            if (parpadeoBotonA > 450)
            {
                FondoBotonA1.Fading = 1.0f;
                FondoBotonA2.Fading = 0.0f;
            }
            else
            {
                FondoBotonA1.Fading = 0.0f;
                FondoBotonA2.Fading = 1.0f;
            }
        }

        /// <summary>
        /// Only a change of value resets the counter's animation and timers, so calling this every
        /// frame with the same number does nothing.
        /// </summary>
        public void NuevoValorMarcadorAlgunoEnElSuelo(int v)
        {
            if (valorAnteriorMarcadorAlgunoEnElSuelo != v)
            {
                valorAnteriorMarcadorAlgunoEnElSuelo = v;

                SonidoCuentaAtras.RestartAndPlay();

                contadorAntesDeDecrementarMarcadorAlgunoEnElSuelo = 0;
                splineMarcadorAlgunoEnElSuelo.Restart();
                MarcadorAlgunoEnElSuelo.Scale2D = splineMarcadorAlgunoEnElSuelo.GetActualPoint2D();
                MarcadorAlgunoEnElSuelo.Fading = 1.0f;
                // The shown number counts down as v rises: v = 1 shows 10, v = 5 shows 6, and v =
                // 0 would give 11, which is capped to 10.
                int valor = 11 - valorAnteriorMarcadorAlgunoEnElSuelo;
                if (valor > 10)
                {
                    valor = 10;
                }
                MarcadorAlgunoEnElSuelo.SetValue(valor);
            }
        }
        #endregion
        #region Capturar a player 2, en loop
        

        /// <summary>
        /// Throws a NullReferenceException if either renderer is missing; the constructor creates
        /// both.
        /// </summary>
        public bool AllAvatarsReady
        {
            get
            {
                return (AvatarRendererPrimerJugador.Ready && AvatarRendererSegundoJugador.Ready);
            }
        }

        /// <summary>
        /// Cooldown between join and leave actions, so one long Start or Back press can't switch
        /// the second player in and out on successive frames.
        /// </summary>
        cTimer temporizadorEntreEntrarYSalirDePartidaSegundoJugador = new cTimer();

        /// <summary>
        /// While the two indices match there is no second player, and every pad is checked for
        /// Start once the cooldown has expired. Since the loop keeps going after a match, the
        /// highest-numbered pad pressing Start wins. Once a second player has joined, leaving
        /// happens on Back (only while their avatar is ready and the cooldown has expired) or right
        /// away when their pad disconnects. Leaving sets their index back to the first player's.
        /// </summary>
        private void UpdateCapturaSegundoPlayer()
        {
            if (PlayerIndexPrimerJugador == PlayerIndexSegundoJugador)
            {
                if (temporizadorEntreEntrarYSalirDePartidaSegundoJugador.GetZero())
                {
                    for (int i = 0; i < 4; i++)
                    {
                        GamePadState gamepadStateAux = GamePad.GetState((PlayerIndex)i);
                        GamePadButtons gamepadButtonsAux = gamepadStateAux.Buttons;
                        if (gamepadButtonsAux.Start == ButtonState.Pressed)
                        {
                            temporizadorEntreEntrarYSalirDePartidaSegundoJugador.ActualTime = 1.5f;
                            RecalcularAvatarSegundoJugador = true;
                            PlayerIndexSegundoJugador = (PlayerIndex)i;
                        }
                    }
                }
            }
            else
            {
                bool cerrarJugadorDos = false;
                bool segundoJugadorEstaConectado = false;
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                {
                    if (Gamer.SignedInGamers[i].PlayerIndex == PlayerIndexSegundoJugador)
                    {
                        segundoJugadorEstaConectado = true;
                    }
                }
                // Flags a reload when the avatar loaded for the second player no longer matches
                // their sign-in state: a random avatar for someone now signed in, or a real one
                // for someone who isn't.
                if (segundoJugadorEstaConectado && AvatarRendererSegundoJugador.EsRandom)
                {
                    RecalcularAvatarSegundoJugador = true;
                }
                if(!segundoJugadorEstaConectado && !AvatarRendererSegundoJugador.EsRandom)
                {
                    RecalcularAvatarSegundoJugador = true;
                }
                GamePadState gamepadStateAux = GamePad.GetState(PlayerIndexSegundoJugador);
                GamePadButtons gamepadButtonsAux = gamepadStateAux.Buttons;
                if (gamepadButtonsAux.Back == ButtonState.Pressed && AvatarRendererSegundoJugador.Ready)
                {
                    if (temporizadorEntreEntrarYSalirDePartidaSegundoJugador.GetZero())
                    {
                        temporizadorEntreEntrarYSalirDePartidaSegundoJugador.ActualTime = 1.5f;
                        RecalcularAvatarSegundoJugador = true;

                        cerrarJugadorDos = true;
                    }
                }

                if (!GamePad.GetState(PlayerIndexSegundoJugador).IsConnected)
                {
                    temporizadorEntreEntrarYSalirDePartidaSegundoJugador.ActualTime = 1.5f;
                    RecalcularAvatarSegundoJugador = true;

                    cerrarJugadorDos = true;
                }

                // Keeps re-arming the cooldown while the system guide overlay is open, so button
                // presses made inside the guide can't make the second player leave.
                if (Guide.IsVisible)
                {
                    temporizadorEntreEntrarYSalirDePartidaSegundoJugador.ActualTime = 1.5f;
                }

                if (cerrarJugadorDos)
                {
                    PlayerIndexSegundoJugador = PlayerIndexPrimerJugador;
                }
            }

            // Counts down with the scaled clock, so during bullet time the 1.5 cooldown also lasts
            // longer in real time.
            temporizadorEntreEntrarYSalirDePartidaSegundoJugador.Update(GameTime);

            // With two-player mode on, the waiting overlay fades in while nobody has joined and
            // out once someone has. With it off, the overlay always fades out and the text is
            // cleared.
            if (DosJugadores)
            {
                if (PlayerIndexPrimerJugador == PlayerIndexSegundoJugador)
                {
                    ManejadorDeTextoSegundoPlayer.Texto = "Player Two, Press Start to Play!";
                    FondoEsperandoAPlayerDos.IncrementarFading(4 * GameTime.ElapsedGameTime.Milliseconds);

                }
                else
                {
                    ManejadorDeTextoSegundoPlayer.Texto = "Player Two, Press Back to leave the game!";
                    FondoEsperandoAPlayerDos.DecrementarFading(4 * GameTime.ElapsedGameTime.Milliseconds);
                }
            }
            else
            {
                ManejadorDeTextoSegundoPlayer.Texto = "";
                FondoEsperandoAPlayerDos.DecrementarFading(4 * GameTime.ElapsedGameTime.Milliseconds);
            }
        }

        /// <summary>
        /// Stays true while the overlay is still fading out, not only while it is fully shown.
        /// </summary>
        public bool EsperandoAPlayerDos
        {
            get
            {
                return (FondoEsperandoAPlayerDos.Fading > 0);
            }
        }

        #endregion



        #region Constructor

        /// <summary>
        /// Both avatar renderers are created before anything else so the PlayerIndex properties
        /// work from the start. SetBSAndSS is called here, so the game's GraphicsDevice must
        /// already exist.
        /// </summary>
        public cBase(Game game, AvatarPunch AvatarPunch)
        {
            this.AvatarPunch = AvatarPunch;

            this.game = game;

            this.SoundManager = new cSoundManager(this);

            AvatarRendererPrimerJugador = new cAvatarRenderer(this, false);
            AvatarRendererSegundoJugador = new cAvatarRenderer(this, true);

            // Inicializar todos los estados constantes para el fog
            GenericBlendState = new BlendState();
            // Standard alpha blending for colour and alpha: source weighted by its alpha,
            // destination by one minus that alpha.
            GenericBlendState.AlphaSourceBlend = Blend.SourceAlpha;
            GenericBlendState.ColorSourceBlend = GenericBlendState.AlphaSourceBlend;
            GenericBlendState.AlphaDestinationBlend = Blend.InverseSourceAlpha;
            GenericBlendState.ColorDestinationBlend = GenericBlendState.AlphaDestinationBlend;

            GenericSamplerState = new SamplerState();
            // Copies only the wrap addressing from LinearWrap, while the filter is set to Point,
            // so textures repeat without smoothing.
            GenericSamplerState.AddressU = SamplerState.LinearWrap.AddressU;
            GenericSamplerState.AddressV = SamplerState.LinearWrap.AddressV;
            GenericSamplerState.AddressW = SamplerState.LinearWrap.AddressW;
            GenericSamplerState.Filter = TextureFilter.Point;
            GenericSamplerState.MaxAnisotropy = 0;
            GenericSamplerState.MaxMipLevel = 0;
            GenericSamplerState.MipMapLevelOfDetailBias = 0f;
            SetBSAndSS();

            // The ring path goes out 2 units from the centre in one direction and returns to the
            // origin before each next direction, tracing a star of excursions around the ring.
            SplineRecorridoRing = new cSpline(this);
            SplineRecorridoRing.AddPoint(new Vector3(0, 0, 0), false);

            SplineRecorridoRing.AddPoint(new Vector3(-2, 0, 2), false);
            SplineRecorridoRing.AddPoint(new Vector3(0, 0, 0), false);

            SplineRecorridoRing.AddPoint(new Vector3(2, 0, -2), false);
            SplineRecorridoRing.AddPoint(new Vector3(0, 0, 0), false);

            SplineRecorridoRing.AddPoint(new Vector3(2, 0, 0), false);
            SplineRecorridoRing.AddPoint(new Vector3(0, 0, 0), false);

            SplineRecorridoRing.AddPoint(new Vector3(0, 0, 2), false);
            SplineRecorridoRing.AddPoint(new Vector3(0, 0, 0), false);

            SplineRecorridoRing.AddPoint(new Vector3(0, 0, -2), false);
            SplineRecorridoRing.AddPoint(new Vector3(0, 0, 0), false);

            SplineRecorridoRing.AddPoint(new Vector3(-2, 0, 0), false);
            SplineRecorridoRing.AddPoint(new Vector3(0, 0, 0), false);

            SplineRecorridoRing.AddPoint(new Vector3(0, 0, 2), false);
            SplineRecorridoRing.AddPoint(new Vector3(0, 0, 0), true);


            SplinePosicionMenuBase = new cSpline(this);
            // Both menu paths swing between two points and back to where they started, in opposite
            // directions to each other.
            SplinePosicionMenuBase.AddPoint2D(new Vector2(412, -384), false);
            SplinePosicionMenuBase.AddPoint2D(new Vector2(612, -484), false);
            SplinePosicionMenuBase.AddPoint2D(new Vector2(412, -384), true);

            SplinePosicionMenuCuerdas = new cSpline(this);
            SplinePosicionMenuCuerdas.AddPoint2D(new Vector2(612, -384), false);
            SplinePosicionMenuCuerdas.AddPoint2D(new Vector2(412, -484), false);
            SplinePosicionMenuCuerdas.AddPoint2D(new Vector2(612, -384), true);

            // Asset suffixes 1 to 21 land at list indices 0 to 20, which is the range that
            // ActivarFondoBotonA clamps to.
            for (int i = 1; i <= 21; i++)
            {
                ListaTexturasBarraVida.Add(game.Content.Load<Texture2D>("Texturas/fondoBarraDeVida_" + i));
            }
            for (int i = 1; i <= 21; i++)
            {
                ListaTexturasSalirDeCaida.Add(game.Content.Load<Texture2D>("Texturas/fondoSalirDeCaida_" + i));
            }

            // Twelve glove textures, indices 0 to 11, matching the range drawn in
            // AsignarNuevasTexturasGuantes.
            for (int i = 1; i <= 12; i++)
            {
                ListaTexturasGuante.Add(game.Content.Load<Texture2D>("Texturas/texturaGuante_" + i));
            }

            OstiaFuerte = new cOstiaFuerte(this, null);
            OstiaDebil = new cOstiaDebil(this, null);
            OstiaFallida = new cOstiaFallida(this, null);
            


            splineMarcadorAlgunoEnElSuelo = new cSpline(this);
            splineMarcadorAlgunoEnElSuelo.AddPoint2D(90 * Vector2.One, false);
            splineMarcadorAlgunoEnElSuelo.AddPoint2D(200 * Vector2.One, false);
            splineMarcadorAlgunoEnElSuelo.AddPoint2D(90 * Vector2.One, true);

            // Starts invisible; NuevoValorMarcadorAlgunoEnElSuelo brings it to full opacity when a
            // value arrives.
            MarcadorAlgunoEnElSuelo = new cCypher2D(this, new Vector2(570, -200), 90 * Vector2.One, 2);
            MarcadorAlgunoEnElSuelo.Fading = 0;
            MarcadorAlgunoEnElSuelo.SetValue(9);

            FondoTimeOut = new cObject2D(this, "fondoTimeOut", new Vector2(512, -270), new Vector2(400, 400));
            FondoTimeOut.Fading = 0;

            FondoKO = new cObject2D(this, "fondoKO", new Vector2(512, -270), new Vector2(400, 400));
            FondoKO.Fading = 0;

            FondoPerfect = new cObject2D(this, "fondoPerfect", new Vector2(512, -270), new Vector2(400, 400));
            FondoPerfect.Fading = 0;

            FondoSiguienteRonda = new cObject2D(this, "fondoSiguienteRonda", new Vector2(512, -384), new Vector2(1024, 768));
            FondoSiguienteRonda.Fading = 0;

            // The round number's fading is copied from FondoSiguienteRonda every Update, so it
            // appears and disappears with that screen.
            MarcadorRondaActual = new cCypher2D(this, new Vector2(512, -384), 130 * Vector2.One, 4);
            MarcadorRondaActual.Fading = 0;
            MarcadorRondaActual.DiffuseColor = (Color.Yellow).ToVector3();
            MarcadorRondaActual.SetValue(1);

            FondoBotonA1 = new cObject2D(this, "fondoBotonA1", new Vector2(900, -384), new Vector2(128, 128));
            FondoBotonA1.Fading = 0;
            FondoBotonA2 = new cObject2D(this, "fondoBotonA2", new Vector2(900, -384), new Vector2(128, 128));
            FondoBotonA2.Fading = 0;

            FondoSalirDeCaida = new cObject2D(this, "fondoSalirDeCaida_1", new Vector2(900, -320), new Vector2(128, 32));
            FondoSalirDeCaida.Fading = 0;

            FondoEsperandoAPlayerDos = new cObject2D(this, "fondoEsperandoAPlayerDos", new Vector2(512, -384), new Vector2(1024, 768));
            FondoEsperandoAPlayerDos.Fading = 0;




            ParticulaCelebracion = new cParticulasCelebracion(this, null);
            // Four small emitter types are each added twice, so the list holds eight systems and
            // Update spawns eight particles per frame while the party timer runs.
            ListaParticulasCelebracionPequenas.Add(new cParticulasCelebracionPequenas1(this, null));
            ListaParticulasCelebracionPequenas.Add(new cParticulasCelebracionPequenas2(this, null));
            ListaParticulasCelebracionPequenas.Add(new cParticulasCelebracionPequenas3(this, null));
            ListaParticulasCelebracionPequenas.Add(new cParticulasCelebracionPequenas4(this, null));
            ListaParticulasCelebracionPequenas.Add(new cParticulasCelebracionPequenas1(this, null));
            ListaParticulasCelebracionPequenas.Add(new cParticulasCelebracionPequenas2(this, null));
            ListaParticulasCelebracionPequenas.Add(new cParticulasCelebracionPequenas3(this, null));
            ListaParticulasCelebracionPequenas.Add(new cParticulasCelebracionPequenas4(this, null));


            ListaNombresEscenarios.Add((AvatarPunch.cNombresEscenarios.ring).ToString());


            MusicaMenu = new cSound(this, "music_menu", true);
            MusicaMenu.TipoSonido = cSound.cTipoSonido.music;

            // The menu track is also the third entry here, in addition to the separate MusicaMenu
            // instance.
            ListaMusicas.Add( new cSound(this, "music_1", true));
            ListaMusicas.Add(new cSound(this, "music_2", true));
            ListaMusicas.Add(new cSound(this, "music_menu", true));
            for (int i = 0; i < ListaMusicas.Count; i++)
            {
                ListaMusicas[i].TipoSonido = cSound.cTipoSonido.music;
            }

            SonidoTiempoAcabandose = new cSound(this, "tiempoAcabandose", true);
            SonidoCambioSeleccion = new cSound(this, "cambioSeleccion", false);
            SonidoInicioDePartida = new cSound(this, "inicioDePartida", false);


            SonidoGolpeAlAire = new cSound(this, "golpeAlAire", true);
            SonidoPunetazoDebil1 = new cSound(this, "punetazoDebil_1", false);
            SonidoPunetazoDebil2 = new cSound(this, "punetazoDebil_2", false);
            SonidoPunetazoMedio1 = new cSound(this, "punetazoMedio_1", false);
            SonidoPunetazoMedio2 = new cSound(this, "punetazoMedio_2", false);
            SonidoPunetazoFuerte1 = new cSound(this, "punetazoFuerte_1", false);
            SonidoPunetazoFuerte2 = new cSound(this, "punetazoFuerte_2", false);
            SonidoPunetazoTiempoBala = new cSound(this, "punetazoTiempoBala", false);
            SonidoIrATiempoBala1 = new cSound(this, "tiempoBala_1", true);
            SonidoIrATiempoBala2 = new cSound(this, "tiempoBala_2", true);
            SonidoVolverDeTiempoBala = new cSound(this, "tiempoBalaInverso", true);


            SonidoAmigosAlegres1 = new cSound(this, "amigosAlegres_1", false);
            SonidoAmigosAlegres2 = new cSound(this, "amigosAlegres_2", false);
            SonidoAmigosAlegres3 = new cSound(this, "amigosAlegres_3", false);
            SonidoAmigosEnfadados1 = new cSound(this, "amigosEnfadados_1", false);
            SonidoAmigosEnfadados2 = new cSound(this, "amigosEnfadados_2", false);
            SonidoAmigosEnfadados3 = new cSound(this, "amigosEnfadados_3", false);


            SonidoCaida1 = new cSound(this, "caida_1", false);
            SonidoCaida2 = new cSound(this, "caida_2", false);
            SonidoPajaritos = new cSound(this, "pajaritos", true);
            SonidoKO = new cSound(this, "KO", false);

            SonidoPerfect = new cSound(this, "perfect", false);
            SonidoYouLoose = new cSound(this, "youLoose", false);
            SonidoNuevaRonda = new cSound(this, "nuevaRonda", false);
            SonidoCuentaAtras = new cSound(this, "cuentaAtras", false);
            SonidoSePulsarBotonA = new cSound(this, "pulsarBotonA", true);
        }
        #endregion

        /// <summary>
        /// Requires both avatar fields to be assigned; they aren't created in the constructor.
        /// </summary>
        public void ResetearTodoPorEstarEnMenu()
        {
            CancelarCualquierTipoDeSuperHostia();
            AvatarPrimerJugador.ReseteoTotalPorEstarEnMenu();
            AvatarSegundoJugador.ReseteoTotalPorEstarEnMenu();
        }

        /// <summary>
        /// Reads the stored scaled clock, so the two menu paths slow in bullet time; the ropes move
        /// at twice the base's rate.
        /// </summary>
        public void UpdateSec()
        {
            SplinePosicionMenuBase.Update(0.05f * gameTime.ElapsedGameTime.Milliseconds);
            SplinePosicionMenuCuerdas.Update(0.10f * gameTime.ElapsedGameTime.Milliseconds);
        }

        #region Update: logica del juego

        // Factor para reproducir el sonido de volver despues de finalizar cuenta super hostia
        bool reproducirSonidoVueltaSuperHostia = false;
        
        
        /// <summary>
        /// Reads GameTime throughout, so the property must be assigned each frame before this runs.
        /// </summary>
        public void Update()
        {
            UpdateCapturaSegundoPlayer();

            AvatarRendererPrimerJugador.UpdateCargaAvatar();
            AvatarRendererSegundoJugador.UpdateCargaAvatar();
            
            #region Vibracion y BalaTiempo
            // The factor is reset before the timer update, so the frame on which the timer reaches
            // zero still runs with the slowed clock already computed by the GameTime setter, and
            // normal speed returns from the next assignment.
            if (temporizadorEnTiempoBala.GetZero())
            {
                factorTiempoBala = 1.0f;
            }
            temporizadorEnTiempoBala.Update(GameTime);
            
            #endregion

            #region Fondos de pantalla

            // Each overlay follows the same pattern: hold at full opacity for 600 ms after the
            // last activation, then fade by 4 times the elapsed milliseconds per frame.
            contadorAntesDeDecrementarMarcadorAlgunoEnElSuelo += (float)GameTime.ElapsedGameTime.TotalMilliseconds;
            splineMarcadorAlgunoEnElSuelo.UpdateUntilEnd(9.0f * GameTime.ElapsedGameTime.Milliseconds);
            MarcadorAlgunoEnElSuelo.Scale2D = splineMarcadorAlgunoEnElSuelo.GetActualPoint2D();
            if (contadorAntesDeDecrementarMarcadorAlgunoEnElSuelo > 600)
            {
                contadorAntesDeDecrementarMarcadorAlgunoEnElSuelo = 600;
                MarcadorAlgunoEnElSuelo.DecrementarFading(4 * GameTime.ElapsedGameTime.Milliseconds);
            }

            contadorAntesDeDecrementarBotonA += (float)GameTime.ElapsedGameTime.TotalMilliseconds;
            if (contadorAntesDeDecrementarBotonA > 600)
            {
                contadorAntesDeDecrementarBotonA = 600;
                FondoBotonA1.DecrementarFading(4 * GameTime.ElapsedGameTime.Milliseconds);
                FondoBotonA2.DecrementarFading(4 * GameTime.ElapsedGameTime.Milliseconds);
                FondoSalirDeCaida.DecrementarFading(4 * GameTime.ElapsedGameTime.Milliseconds);
            }

            parpadeoBotonA += (float)GameTime.ElapsedGameTime.TotalMilliseconds;
            if (parpadeoBotonA > 900)
            {
                parpadeoBotonA = 0;
            }
            // Keeps the round number in sync with the next-round screen's opacity.
            MarcadorRondaActual.Fading = FondoSiguienteRonda.Fading;

            #endregion
            
            #region Pajaritos
            // The dizzy-birds loop plays only while someone is stunned and a match is in play; in
            // any other state it is stopped.
            if (AvatarPrimerJugador.EnPajaritos || AvatarSegundoJugador.EnPajaritos)
            {
                if (EstadosJuego == AvatarPunch.cEstadosJuego.jugando)
                {
                    if (!SonidoPajaritos.IsPlaying)
                    {
                        SonidoPajaritos.RestartAndPlay();
                    }
                }
                else
                {
                    SonidoPajaritos.Stop();
                }
            }
            else
            {
                SonidoPajaritos.Stop();
            }

            TemporizadorParaAsegurarseQueTodosLosAvataresEstanReady.Update(GameTime);

            #endregion

            #region SuperHostia

            // The flag records that a super punch was active, so the return sound plays exactly
            // once, on the first frame after both timers reach zero.
            if (SuperHostiasActivadasPrimerJugador || SuperHostiasActivadasSegundoJugador)
            {
                reproducirSonidoVueltaSuperHostia = true;
                SonidoVolverDeTiempoBala.Stop();
            }
            else
            {
                if (reproducirSonidoVueltaSuperHostia)
                {
                    reproducirSonidoVueltaSuperHostia = false;
                    SonidoVolverDeTiempoBala.RestartAndPlay();
                }
            }

            #endregion
            
            #region Particulas de celebracion
            // New particles are emitted only while the party timer is running, but the systems
            // keep updating and drawing from the first player's camera after that, so existing
            // particles can finish.
            if(!TemporizadorParticulasFiesta.GetZero()){
                ParticulaCelebracion.AddParticle(new Vector3(0, 0, 0), Vector3.Zero);

            }
            ParticulaCelebracion.SetCamera(AvatarPrimerJugador.CameraView, AvatarPrimerJugador.CameraProjection);
            ParticulaCelebracion.Update(GameTime);

            for (int i = 0; i < ListaParticulasCelebracionPequenas.Count; i++)
            {
                if (!TemporizadorParticulasFiesta.GetZero())
                {
                    // Random.Next(0, 8) and Next(0, 80) place each small burst at x from -10 to -3
                    // and z from -40 to 39.
                    ListaParticulasCelebracionPequenas[i].AddParticle(new Vector3(-10 + random.Next(0, 8), 0, -40 + random.Next(0, 80)), Vector3.Zero);
                }
                ListaParticulasCelebracionPequenas[i].SetCamera(AvatarPrimerJugador.CameraView, AvatarPrimerJugador.CameraProjection);
                ListaParticulasCelebracionPequenas[i].Update(GameTime);
            }
            TemporizadorParticulasFiesta.Update(GameTime);
            #endregion

            // The super-punch timers are counted down after the checks above, so the activation
            // state read this frame matches the one other code saw during the frame.
            TemporizadorEnSuperHostiaPrimerJugador.Update(GameTime);
            TemporizadorEnSuperHostiaSegundoJugador.Update(GameTime);
            UpdateVibracionMando(GameTime);
            
            SoundManager.Update();
        }

        #endregion

        #region Funciones Matematicas

        /// <summary>
        /// Pre-multiplies the bone's current transform by a 0.001 scale, which shrinks that bone in
        /// its own local space to almost nothing.
        /// </summary>
        public void EscalarHuesoAMinimo(cManejadorAnimacionesAvatar manejadorAnimaciones, AvatarBone b)
        {
            manejadorAnimaciones.CurrentBoneTransforms[(int)b] = Matrix.CreateScale(0.001f) * manejadorAnimaciones.CurrentBoneTransforms[(int)b];
        }

        /// <summary>
        /// Uses the random generator of the passed cBase instead of this instance. The result lies
        /// in [min, max); for example min 2, max 5 and NextDouble 0.5 give 3.5.
        /// </summary>
        public float RandomBetween(cBase dBase, float min, float max)
        {
            return min + (float)dBase.random.NextDouble() * (max - min);
        }

        #endregion

        /// <summary>
        /// True only if some signed-in gamer is on the first player's pad index; with no one signed
        /// in it returns false straight away.
        /// </summary>
        public bool ActualPlayerIsSigned
        {
            get
            {
                if (Gamer.SignedInGamers.Count <= 0)
                {
                    return false;
                }
                bool jugadorEncontrado = false;
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                {
                    if (Gamer.SignedInGamers[i].PlayerIndex == PlayerIndexPrimerJugador)
                    {
                        jugadorEncontrado = true;
                    }
                }
                return jugadorEncontrado;
            }
        }

        #region Funciones Estaticas

        /// <summary>
        /// Always throws, wrapping the text in a plain System.Exception.
        /// </summary>
        public static void LanzarExcepcion(string texto)
        {
            throw (new System.Exception(texto));
        }

        /// <summary>
        /// Maps the 1024 by 768 layout space, where y is negative going down, to back-buffer
        /// pixels. For a 1280 by 720 buffer, (512, -384) becomes (640, 360), the screen centre, and
        /// dividing by -768 flips y to positive.
        /// </summary>
        public Vector2 ConvertToSC(Vector2 pos)
        {
            Vector2 vectorAux = pos;
            vectorAux.X = (OriginalPPW * pos.X) / (1024.0f);
            vectorAux.Y = (OriginalPPH * pos.Y) / (-768.0f);
            
            return vectorAux;
        }
        public int OriginalPPW
        {
            get
            {
                return pp.BackBufferWidth;
            }
        }

        public int OriginalPPH
        {
            get
            {
                return pp.BackBufferHeight;
            }
        }
        public PresentationParameters pp
        {
            get
            {
                return game.GraphicsDevice.PresentationParameters;
            }
        }
        /// <summary>
        /// Sets the shared blend state and the same sampler on slots 0 through 9, so any code that
        /// changes device state can call this to restore the common settings.
        /// </summary>
        public void SetBSAndSS()
        {
            game.GraphicsDevice.BlendState = GenericBlendState;
            game.GraphicsDevice.SamplerStates[0] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[1] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[2] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[3] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[4] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[5] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[6] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[7] = GenericSamplerState;
            game.GraphicsDevice.SamplerStates[8] = GenericSamplerState;
			game.GraphicsDevice.SamplerStates[9] = GenericSamplerState;
        }
        /// <summary>
        /// Each bone's world matrix is its animated local transform times its bind pose, times the
        /// parent's world matrix, or renderer.World for a root (parent index -1). boneToUpdate must
        /// already hold at least BoneCount entries because it is written by index, and with doCalc
        /// false it is left unchanged.
        /// </summary>
        public static void BonesToWorldSpace(AvatarRenderer renderer, IList<Matrix> boneTransformList, List<Matrix> boneToUpdate, bool doCalc)
        {
            if (doCalc)
            {
                IList<Matrix> bindPose = renderer.BindPose;
                IList<Matrix> skeleton = boneTransformList;
                IList<int> parentBones = renderer.ParentBones;
                // Walks the avatar bones in index order, which relies on each parent bone
                // having a lower index than its children. The parent's world matrix must already
                // be written into boneToUpdate before a child reads it.
                for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                {
                    Matrix matrix = (parentBones[i] != -1) ? boneToUpdate[parentBones[i]] : renderer.World;
                    boneToUpdate[i] = Matrix.Multiply(Matrix.Multiply(skeleton[i], bindPose[i]), matrix);
                }
            }
        }
        /// <summary>
        /// Brings the angle into the range -π to π by adding or removing whole turns. For example,
        /// 4 radians becomes 4 - 2π ≈ -2.28.
        /// </summary>
        public float WrapAngle(float radians)
        {
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }
        /// <summary>
        /// Finds the shortest signed turn toward the target, limits it to turnSpeed, and returns
        /// the wrapped new heading. From (0,0) facing angle 0, a target at (0,1) lies at π/2, so
        /// with turnSpeed 0.1 the result is 0.1.
        /// </summary>
        public float TurnToFace(Vector2 position, Vector2 faceThis, float currentAngle, float turnSpeed)
        {
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;
            float angleTowardTarget = (float)Math.Atan2(y, x);
            float nextAngle = this.WrapAngle(angleTowardTarget - currentAngle);
            nextAngle = MathHelper.Clamp(nextAngle, -turnSpeed, turnSpeed);
            return this.WrapAngle(currentAngle + nextAngle);
        }

        #endregion
    }
    
}
