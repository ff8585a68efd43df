/*
 * Runs an XNA boxing game as one Game subclass. Update walks a boot sequence: intro video, staged
 * asset loading, press start, storage selection and high-score load, then the intro animation. In
 * the refrescando state it drives the menu, pause, results and match every frame. Almost all
 * shared state lives in the cBase object dBase, so Update's steps must keep their order: read the
 * pads, let overlays replace input with a neutral state, then copy the last pad state for edge
 * detection. Draw composites render targets and 2D layers faded by Update, and scores and options
 * are saved as fixed Int32 fields.
 */
namespace AvatarPunch
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using EasyStorage;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.Input;
    using SkinnedModel;

    public class AvatarPunch : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Row count of both high-score tables. Rows are indexed by (int)cTipoPartida, so they
        /// cover FreeStyle through TwoPlayers and Exit has no row.
        /// </summary>
        private const int NUM_MODOSDEJUEGO = 5;        
        /// <summary>
        /// Column count of both high-score tables, one per cDificultad value, indexed by
        /// (int)dBase.Dificultad.
        /// </summary>
        private const int NUM_DIFICULTADES = 5;
        /// <summary>
        /// Game modes in menu order. The integer value is used as an index into the high-score
        /// rows, the menu rows in listaFondosOpcion and listaTexturasRing, so reordering members
        /// changes which data each mode reads. The menu wraps from Exit back to FreeStyle and the
        /// other way round.
        /// </summary>
        public enum cTipoPartida
        {
            FreeStyle,
            KingOfTheRing,
            TenMinutes,
            Survivor,
            TwoPlayers,
            Exit
        }

        /// <summary>
        /// Difficulties from easiest to hardest. The integer value selects the high-score column
        /// and the listaTexturasDificultad image, and the menu selection wraps past either end.
        /// </summary>
        public enum cDificultad
        {
            muyFacil,
            facil,
            normal,
            dificil,
            locura
        }

        /// <summary>
        /// Best score per mode and difficulty. Only this table is written by WriteSaves and
        /// refilled by ReadSaves; highScoreLocal is kept in memory, and GuardarNuevoHighscore
        /// raises both together.
        /// </summary>
        private int[,] highScoreGlobal = new int[NUM_MODOSDEJUEGO, NUM_DIFICULTADES];
        private int[,] highScoreLocal = new int[NUM_MODOSDEJUEGO, NUM_DIFICULTADES];

        /// <summary>
        /// Per-mode sub-states. ResetearPartidas puts TenMinutes and Survivor into
        /// contadorAntesDeEmpezar and the others into enJuego; the matching GestionarPartida
        /// methods move the two countdown states to enJuego on their first call.
        /// </summary>
        private cEstadosPartidaFreeStyle estadosPartidaFreeStyle;
        private enum cEstadosPartidaFreeStyle
        {
            enJuego
        }

        private cEstadosPartidaKingOfTheRing estadosPartidaKingOfTheRing;
        private enum cEstadosPartidaKingOfTheRing
        {
            enJuego
        }

        private cEstadosPartidaTenMinutes estadosPartidaTenMinutes;
        private enum cEstadosPartidaTenMinutes
        {
            contadorAntesDeEmpezar,
            enJuego
        }

        private cEstadosPartidaSurvivor estadosPartidaSurvivor;
        private enum cEstadosPartidaSurvivor
        {
            contadorAntesDeEmpezar,
            enJuego
        }

        private cEstadosPartidaTwoPlayers estadosPartidaTwoPlayers;
        private enum cEstadosPartidaTwoPlayers
        {
            enJuego
        }

        /// <summary>
        /// Ground plane for the planar shadow projection. LoadContent builds it as
        /// Plane(Vector3.Up, 0.25f), which in XNA is the set of points with y = -0.25.
        /// </summary>
        private Plane plane;

        /// <summary>
        /// Render targets filled each frame by DrawAssets and its helpers: shadow (256x256), scene
        /// background (1024x1024), ring and each avatar (back-buffer sized). LoadContent creates
        /// them, and fondoParaDibujarTodosLosRTT composites them.
        /// </summary>
        private RenderTarget2D shadowRenderTarget;
        private RenderTarget2D escenaRenderTarget;
        private RenderTarget2D escena2RenderTarget;
        private RenderTarget2D AvatarSegundoJugadorRenderTarget;
        private RenderTarget2D avatarPrincipalRenderTarget;

        /// <summary>
        /// Full-screen quad reused for every render-target composite. DrawAssets swaps its Texture,
        /// DiffuseColor and Fading between passes, so each pass must set what it needs before it
        /// draws.
        /// </summary>
        private cObject2D fondoParaDibujarTodosLosRTT;
        /// <summary>
        /// Nine animation frames for the full-screen effect shown while a super punch is active.
        /// frameActualFondoSuperHostia is a float cursor into this list that is truncated to pick a
        /// frame.
        /// </summary>
        private List<Texture2D> listaTexturasFondoSuperHostia = new List<Texture2D>();
        private float frameActualFondoSuperHostia = 0;
        private cObject2D fondoSuperHostia;

        /// <summary>
        /// Only one scenario exists, ring, with value 0, which LoadActualEscenario compares against
        /// list indices.
        /// </summary>
        public enum cNombresEscenarios {
            ring
        }

        /// <summary>
        /// Scene video and the two entities it is shown on. The three lists are filled in the same
        /// LoadScene loop, so index i in one matches index i in the others.
        /// </summary>
        private List<cVideo> listaVideosEscenario = new List<cVideo>();
        private List<Entity> listaEntidadesVideosEscenario = new List<Entity>();
        private List<Entity> listaEntidadesCuadriculasEscenario = new List<Entity>();

        /// <summary>
        /// The scenario being shown; both index-stepping methods end by setting it back to ring.
        /// </summary>
        private cNombresEscenarios escenarioActualActivado = cNombresEscenarios.ring;
        private List<Texture2D> listaTexturasRing = new List<Texture2D>();
        /// <summary>
        /// Main (prin) and secondary (sec) scenario entities, one pair per name in
        /// dBase.ListaNombresEscenarios. listaEscenariosPrin.Count is used as the loop bound for
        /// both lists.
        /// </summary>
        private List<Entity> listaEscenariosPrin = new List<Entity>();
        private List<Entity> listaEscenariosSec = new List<Entity>();
        /// <summary>
        /// Enables loading listaTexturasRing and swapping the ring texture by mode. It starts false
        /// and no statement in this class sets it true, so the ring keeps the texture it was
        /// created with.
        /// </summary>
        private bool cambioDeTexturaRingPermitido = false;

        /// <summary>
        /// Particle systems handed to both avatars in LoadContent; DrawParticulas draws every one
        /// of them into the scene render target.
        /// </summary>
        private List<ParticleSystem3D> listaParticulasQueSeDibujanSiempre = new List<ParticleSystem3D>();

        private cObject2D fondoAyudaSparring;
        private cObject2D fondoMenuBase;
        private cObject2D fondoMenuCuerdas;
        private cObject2D fondoMenu;
        private cObject2D fondoNoSaves;


        /// <summary>
        /// Debounce delay in seconds between menu actions, loaded into
        /// temporizadorEntreAccionesDeMenus after most accepted menu inputs.
        /// </summary>
        private float tiempoEntreAccionesDeMenus = 0.25f;
        private cTimer temporizadorEntreAccionesDeMenus = new cTimer();

        /// <summary>
        /// Starts at -1 so that the first fire tick in UpdateBasicsA advances to frame 0.
        /// </summary>
        private int indiceFondoFuego = -1;
        private cTimer temporizadorFondoFuego = new cTimer();
        private List<Texture2D> listaTexturasFuego = new List<Texture2D>();
        private cObject2D fondoFuegoPrincipal;
        private cObject2D fondoFuegoSecundario;
        private cObject2D fondoCameraElegida;

        /// <summary>
        /// Mode whose scores the ranking page shows. UpdateHUD keeps it within
        /// 1..NUM_MODOSDEJUEGO-2, that is 1..3 (KingOfTheRing, TenMinutes, Survivor), so the
        /// ranking never pages to FreeStyle or TwoPlayers.
        /// </summary>
        private int indicePaginaEstadisticasEnBaseAModoDeJuego = 1;        

        /// <summary>
        /// Small bobbing path added to the highlighted menu row; UpdateHUD restarts it whenever the
        /// selected mode changes.
        /// </summary>
        private cSpline splineMovimientoListaFondoOpcion;
        private List<cObject2D> listaFondosEscenario = new List<cObject2D>();
        private List<cObject2D> listaFondosOpcion = new List<cObject2D>();
        /// <summary>
        /// Two textures for the third menu row; Draw2DAssets picks the trial one each frame while
        /// the game runs in trial mode.
        /// </summary>
        private Texture2D texturaOpcion3Normal;
        private Texture2D texturaOpcion3Trial;

        /// <summary>
        /// Highlighted options row, 0..5: camera, invert axes, FX volume, music volume, first
        /// player control scheme, second player control scheme.
        /// </summary>
        private int indiceOpcionEnAyuda = 0;
        private cObject2D fondoAyuda;
        private List<Texture2D> listaTexturasAyuda = new List<Texture2D>();
        private cObject2D fondoOpciones;
        private cObject2D fondoNuestrosJuegos;

        private cObject2D fondoEsquemaControlPrimerJugador;
        private List<Texture2D> listaTexturasEsquemaControlPJ = new List<Texture2D>();
        private cObject2D fondoEsquemaControlSegundoJugador;
        private List<Texture2D> listaTexturasEsquemaControlSJ = new List<Texture2D>();

        private cObject2D fondoTipoCamera;
        private cTextWriter textoTipoCamera;

        private cObject2D fondoInvertirEjes;
        private cTextWriter textoInvertirEjes;

        private cObject2D fondoVolumenFX;
        private cTextWriter textoVolumenFX;
        private cObject2D fondoVolumenMusica;
        private cTextWriter textoVolumenMusica;

        /// <summary>
        /// Debounce between option edits. It is created in LoadHUD rather than at declaration, so
        /// ActualizarCambioDeOpciones needs LoadHUD to have run.
        /// </summary>
        private cTimer temporizadorEntreCambioDeOpciones;

        private cObject2D fondoRanking;
        private cObject2D fondoPurchase;
        private cObject2D fondoPause;
        private cObject2D fondoResumen;
        private cObject2D fondoDificultad;
        private List<Texture2D> listaTexturasDificultad = new List<Texture2D>();        
        private cTextWriter manejadorDeTextoResumen;
        private cTextWriter manejadorDeTextoHighscores;

        /// <summary>
        /// Countdown timers. The code sets each one to a number of seconds, runs it down with
        /// Update(gameTime) and treats GetZero as expired.
        /// </summary>
        private cTimer temporizadorFondoMoverseActivado = new cTimer();
        private cTimer temporizadorGamepadNeutroForzado = new cTimer();
        private cTimer temporizadorEspera = new cTimer();
        private cTimer temporizadorParpadeo= new cTimer();
        private cTimer temporizadorLogoGarvovik= new cTimer();
        private cTimer temporizadorAntesDeAcabarPartidas = new cTimer();
        private cTimer temporizadorPartida = new cTimer();
        private cTimer temporizadorEresUnGuest = new cTimer();        
        private cTimer temporizadorActivarMensajeLockedInTrial = new cTimer();

        private cObject2D logoGarvovik;
        private cVideo videoGarvovik;
        /// <summary>
        /// Created in the first boot update; holds the minimum time, in seconds, that the intro
        /// video plays before a button can skip it.
        /// </summary>
        private cTimer temporizadorAntesDePoderQuitarVideoGarvovik;
        private Texture2D texturaPressStartLoading;
        private cObject2D fondoPressStart;
        private cObject2D fondoPressStartParpadeo;
        private cObject2D fondoLockedInDemo;
        private cObject2D fondoEresUnGuest;
        private cTextWriter manejadorDeTextoEstadosCarga;
        /// <summary>
        /// Digit display for the match clock. UpdateMarcadorPartida feeds it each frame, and
        /// Draw2DAssets draws it only while the clock is under 9999.
        /// </summary>
        private cCypher2D marcadorTiempoPartida;        

        /// <summary>
        /// Which overlay is open from the pause or menu screen. UpdateHUD keeps at most one of
        /// these four true and clears all of them outside pause and menu.
        /// </summary>
        private bool ayudaActivada = false;
        private bool highscoresActivados = false;
        private bool nuestrosJuegosActivados = false;
        private bool opcionesActivada = false;

        private Color bgColor = Color.Black;

        /// <summary>
        /// Boot and top-level flow, visited by Update in roughly declaration order; only
        /// refrescando passes live pad input to UpdateAllAssets.
        /// </summary>
        private enum cEstadosGlobales
        {
            logoGarvovik,
            pasandoACargar,
            cargando,
            video,
            pidiendoPressStart,
            cambiandoFondoPressStart,
            cargarHighscores,
            introduccionManual,
            pasandoARefrescando,
            refrescando
        }

        /// <summary>
        /// Screen within the running game, stored in dBase.EstadosJuego and switched by UpdateHUD,
        /// IrAMenu and VolverAlJuego.
        /// </summary>
        public enum cEstadosJuego
        {
            jugando,
            menu,
            pausado,
            resumen
        }

        /// <summary>
        /// Stages of LoadAssets. One stage runs per frame, so the loading screen keeps drawing
        /// between stages.
        /// </summary>
        private enum cEstadosDeCarga
        {
            scene,
            hud,
            avatars,
            finalizado
        }

        private cEstadosGlobales estadosGlobales;
        private cEstadosDeCarga estadosDeCarga;

        /// <summary>
        /// Shared game context created in LoadContent. Nearly every method reads or writes through
        /// it, so nothing that touches dBase may run before LoadContent.
        /// </summary>
        private cBase dBase;

        GraphicsDeviceManager graphics;
        ContentManager content;

        /// <summary>
        /// Sets up the graphics manager, the content root and a fixed time step, zeroes both
        /// high-score tables and adds the GamerServicesComponent that the Guide, trial-mode and
        /// signed-in gamer calls in this class rely on.
        /// </summary>
        public AvatarPunch()
            : base()
        {
            graphics = new GraphicsDeviceManager(this);
            // A second ContentManager over the same services; in this class only UnloadContent
            // uses it, while assets load through this.Content.
            content = new ContentManager(Services);

            this.Content.RootDirectory = "Content";
            // With a fixed step, Update runs at XNA's default target of 60 times a second, so
            // ElapsedGameTime.Milliseconds is about 16 in the many fades and movements scaled by
            // it.
            IsFixedTimeStep = true;

            for (int i = 0; i < NUM_MODOSDEJUEGO; i++)
            {
                for (int j = 0; j < NUM_DIFICULTADES; j++)
                {
                    highScoreGlobal[i, j] = 0;
                    highScoreLocal[i, j] = 0;
                }
            }

            this.Components.Add(new Microsoft.Xna.Framework.GamerServices.GamerServicesComponent(this));
        }

        protected override void Initialize()
        {
            // Resolution must be applied before base.Initialize, which calls LoadContent, because
            // the render targets there are sized from this back buffer.
            CargarResoluciones();
            base.Initialize();
        }

        private void CargarResoluciones()
        {
            // Requests a 1920x1080 full-screen, vsynced, multisampled back buffer. The render
            // targets in LoadContent copy its width, height and multisample count, so changing
            // this also resizes them.
            graphics.PreferredBackBufferWidth = 1920;
            graphics.PreferredBackBufferHeight = 1080;
            graphics.IsFullScreen = true;
            graphics.SynchronizeWithVerticalRetrace = true;
            graphics.PreferMultiSampling = true;
            graphics.ApplyChanges();
        }

        protected override void OnExiting(object sender, EventArgs args)
        {            
            // Writes scores and options once more on exit; SaveHighscores does nothing when saving
            // is off or nobody is signed in.
            SaveHighscores();
            base.OnExiting(sender, args);
        }

        /// <summary>
        /// Returns the current mode to the start of a match. It turns two-player mode on only for
        /// TwoPlayers, resets every sub-state and rewinds the round. It also parks the clock at
        /// 999999, which stays hidden because the HUD shows it only below 9999, optionally resets
        /// both avatars and repositions the scenario. total controls the avatar reset; the other
        /// two flags pass straight to ResetAvatar.
        /// </summary>
        private void ResetearPartidas(bool total, bool forzarFondoNoRonda, bool vengoDeMenu)
        {

            dBase.DosJugadores = false;
            if (dBase.TipoPartida == cTipoPartida.TwoPlayers)
            {
                dBase.DosJugadores = true;
            }

            estadosPartidaFreeStyle = cEstadosPartidaFreeStyle.enJuego;
            estadosPartidaKingOfTheRing = cEstadosPartidaKingOfTheRing.enJuego;
            estadosPartidaTenMinutes = cEstadosPartidaTenMinutes.contadorAntesDeEmpezar;
            estadosPartidaSurvivor = cEstadosPartidaSurvivor.contadorAntesDeEmpezar;
            estadosPartidaTwoPlayers = cEstadosPartidaTwoPlayers.enJuego;

            temporizadorPartida.ActualTime = 999999;
            // Seconds that TenMinutes waits after its clock reaches zero before it leaves the
            // match.
            temporizadorAntesDeAcabarPartidas.ActualTime = 4;

            if (total)
            {
                dBase.AvatarPrimerJugador.ResetAvatar(forzarFondoNoRonda,vengoDeMenu);
                dBase.AvatarSegundoJugador.ResetAvatar(forzarFondoNoRonda, vengoDeMenu);
            }

            dBase.FondoTimeOut.Fading = 0;

            dBase.IndiceRondaActual = 0;
            LoadActualEscenario();
        }


        /// <summary>
        /// Starts the mode chosen in the menu: a full reset, then the clock for timed modes.
        /// TenMinutes runs 120 s in trial mode and 600 s otherwise, while FreeStyle and Survivor
        /// keep the hidden 999999. Choosing Exit ends the game from here.
        /// </summary>
        private void ActivarPartidaActual()
        {
            ResetearPartidas(true,false,true);

            switch (dBase.TipoPartida)
            {
                case cTipoPartida.FreeStyle:
                    temporizadorPartida.ActualTime = 999999;
                    break;
                case cTipoPartida.TenMinutes:               
                    if (EstamosEnTrialMode())
                    {
                        temporizadorPartida.ActualTime =  120;
                    }
                    else
                    {
                        temporizadorPartida.ActualTime =  600;
                    }                   
                    break;
                case cTipoPartida.Survivor:
                    temporizadorPartida.ActualTime = 999999;                    
                    break;
                case cTipoPartida.KingOfTheRing:                    
                    break;
                case cTipoPartida.Exit:
                    this.Exit();
                    break;
                case cTipoPartida.TwoPlayers:                    
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// FreeStyle, KingOfTheRing and TwoPlayers each have only an enJuego state, with no
        /// per-frame work in this class.
        /// </summary>
        private void GestionarPartidaFreeStyle()
        {
            switch (estadosPartidaFreeStyle)
            {
                case cEstadosPartidaFreeStyle.enJuego:
                    break;
                default:
                    break;
            }
        }

        private void GestionarPartidaKingOfTheRing()
        {
            switch (estadosPartidaKingOfTheRing)
            {
                case cEstadosPartidaKingOfTheRing.enJuego:
                    break;
                default:
                    break;
            }
        }

        private void GestionarPartidaTwoPlayers()
        {
            switch (estadosPartidaTwoPlayers)
            {
                case cEstadosPartidaTwoPlayers.enJuego:
                    break;
                default:
                    break;
            }
        }        

        /// <summary>
        /// Per-frame rules for the timed mode. The first call leaves the countdown state. While
        /// playing, the warning sound loops while 1 &lt;= time &lt; 11 and is stopped otherwise. At
        /// zero, the time-out banner fades in, both avatars lose their punches and a 4-second delay
        /// runs. When that delay also ends, IrAMenu goes to the results screen with a full reset.
        /// </summary>
        private void GestionarPartidaTenMinutes()
        {

           
            switch (estadosPartidaTenMinutes)
            {
                case cEstadosPartidaTenMinutes.contadorAntesDeEmpezar:
                    estadosPartidaTenMinutes = cEstadosPartidaTenMinutes.enJuego;
                    break;
                case cEstadosPartidaTenMinutes.enJuego:
                    if (temporizadorPartida.ActualTime < 11 && temporizadorPartida.ActualTime >= 1)
                    {
                        // Restarts only when the sound has stopped; otherwise it would restart
                        // every frame of the last ten seconds.
                        if (!dBase.SonidoTiempoAcabandose.IsPlaying)
                        {
                            dBase.SonidoTiempoAcabandose.RestartAndPlay();
                        }
                    }
                    else
                    {
                        dBase.SonidoTiempoAcabandose.Stop();
                    }


                    if (temporizadorPartida.GetZero())
                    {
                        dBase.FondoTimeOut.IncrementarFading(4 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                        dBase.AvatarPrimerJugador.InhabilitarGolpesPorHaberFallado(1);
                        dBase.AvatarSegundoJugador.InhabilitarGolpesPorHaberFallado(1);
                        if (temporizadorAntesDeAcabarPartidas.GetZero())
                        {                         
                            IrAMenu(true, true,true);                            
                        }
                        temporizadorAntesDeAcabarPartidas.Update(dBase.GameTime);
                    }
                    else
                    {
                        // Holds the end delay at its full 4 seconds until the clock actually
                        // reaches zero.
                        temporizadorAntesDeAcabarPartidas.ActualTime = 4;
                    }
                    // The match clock is frozen while the between-rounds banner is still visible.
                    if (dBase.FondoSiguienteRonda.Fading <= 0)
                    {
                        temporizadorPartida.Update(dBase.GameTime);
                    }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Survivor only leaves its countdown state here; later frames do nothing in this class.
        /// </summary>
        private void GestionarPartidaSurvivor()
        {
            switch (estadosPartidaSurvivor)
            {
                case cEstadosPartidaSurvivor.contadorAntesDeEmpezar:
                    estadosPartidaSurvivor = cEstadosPartidaSurvivor.enJuego;
                    break;
                case cEstadosPartidaSurvivor.enJuego:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Dispatches to the current mode's handler. Exit saves and quits, and KingOfTheRing has no
        /// handler.
        /// </summary>
        private void GestionarPartidas()
        {
            switch (dBase.TipoPartida)
            {
                case cTipoPartida.FreeStyle:
                    GestionarPartidaFreeStyle();
                    break;
                case cTipoPartida.TenMinutes:
                    GestionarPartidaTenMinutes();
                    break;
                case cTipoPartida.Survivor:
                    GestionarPartidaSurvivor();
                    break;
                case cTipoPartida.KingOfTheRing:
                    break;
                case cTipoPartida.Exit:
                    SaveHighscores();
                    this.Exit();
                    break;
                case cTipoPartida.TwoPlayers:                    
                    GestionarPartidaTwoPlayers();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Moves both avatars only while the menu panel is not fully shown. The ring path spline
        /// advances by 0.24 per elapsed millisecond, about 3.8 per 16 ms frame, only when both
        /// fighters are on guard and the mode is not FreeStyle.
        /// </summary>
        private void UpdateAvatar()
        {
            if (fondoMenu.Fading < 1)
            {
                if (dBase.AvatarPrimerJugador.EnGuardia && dBase.AvatarSegundoJugador.EnGuardia && dBase.TipoPartida != cTipoPartida.FreeStyle)
                {
                    dBase.SplineRecorridoRing.Update(0.24f * dBase.GameTime.ElapsedGameTime.Milliseconds);
                }
                dBase.AvatarPrimerJugador.UpdateMovement();
                dBase.AvatarSegundoJugador.UpdateMovement();
            }
        }

        /// <summary>
        /// Picks what to render from the boot state. The three early boot states draw only the
        /// intro video, logo and loading text, and pasandoACargar draws nothing. From press start
        /// on, each frame draws the avatar targets, the 3D fight (skipped while the menu avatar
        /// shows), the 2D layers, then the boot visuals on top. Fading logo and press-start art
        /// therefore cover the game until they reach zero.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            switch (estadosGlobales)
            {
                case cEstadosGlobales.logoGarvovik:
                    videoGarvovik.Draw();
                    logoGarvovik.Draw();                    
                    manejadorDeTextoEstadosCarga.Draw();
                    break;
                case cEstadosGlobales.cargando:                    
                    videoGarvovik.Draw();
                    logoGarvovik.Draw();
                    manejadorDeTextoEstadosCarga.Draw();
                    break;
                case cEstadosGlobales.video:
                    videoGarvovik.Draw();
                    logoGarvovik.Draw();  
                    manejadorDeTextoEstadosCarga.Draw();             
                    break;
                case cEstadosGlobales.pidiendoPressStart:
                case cEstadosGlobales.cambiandoFondoPressStart:                
                case cEstadosGlobales.cargarHighscores:
                case cEstadosGlobales.introduccionManual:
                case cEstadosGlobales.pasandoARefrescando:
                case cEstadosGlobales.refrescando:
                    dBase.AvatarMenu.GenerateRTT();
                    dBase.AvatarIntroduccionManual.GenerateRTT((estadosGlobales == cEstadosGlobales.introduccionManual));
                    dBase.game.GraphicsDevice.Clear(Color.White);                    
                    if (!dBase.AvatarMenu.Showing)
                    {
                        DrawAssets();
                    }
                    Draw2DAssets();                    
                    dBase.AvatarMenu.Draw();
                    fondoLockedInDemo.Draw();
                    fondoEresUnGuest.Draw();
                    dBase.ManejadorDeTextoDebug.Draw();
                    dBase.AvatarIntroduccionManual.Draw();                                       
                    fondoPressStartParpadeo.Draw();
                    fondoPressStart.Draw();
                    videoGarvovik.Draw();
                    logoGarvovik.Draw();
                    manejadorDeTextoEstadosCarga.Draw();
                    // The cambiandoFondoPressStart state waits for this flag before opening
                    // storage selection, so the loading image has been presented first.
                    dBase.SeHaHechoUnDraw = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Renders the fight whenever the game is not in the menu. Components draw first, then the
        /// blurred shadow, the two avatar targets, the scene background in escenaRenderTarget and
        /// the ring in escena2RenderTarget. These are composited back to front: tinted blurred
        /// scene, super-punch effect, ring, time-out banner, shadows, KO or Perfect, second avatar,
        /// first avatar. Each later layer covers the earlier ones, so reordering changes what is
        /// visible.
        /// </summary>
        private void DrawAssets()
        {
           if (dBase.EstadosJuego != cEstadosJuego.menu)
            {               
                base.Draw(dBase.GameTime);

                fondoParaDibujarTodosLosRTT.Fading = 1;                
                

                // Both helpers set their own render targets and end by restoring the back buffer,
                // so the clear below comes after them.
                CalculateShadows();
                CalcularRTTAvatares();


                graphics.GraphicsDevice.Clear(Color.White);           

                //-----PRIMERO DIBUJAMOS LAS ENTIDADES PARA LA SOMBRA

                // TARGET DE TODOS SOBRE FONDO DEGRADADO

                base.GraphicsDevice.SetRenderTarget(escenaRenderTarget);
                // Background pass, all through the first player's camera: secondary scenario
                // parts, scene video surfaces, celebration particles, crowd avatars, scene
                // entities and particles.
                graphics.GraphicsDevice.Clear(Color.Transparent);
                for (int i = 0; i < listaEscenariosPrin.Count; i++)
                {
                    listaEscenariosSec[i].Draw(dBase.AvatarPrimerJugador.CameraView, dBase.AvatarPrimerJugador.CameraProjection);//solo dibujamos 1, como la camara no se mueve no hay problema
                }
                for (int i = 0; i < listaEntidadesVideosEscenario.Count; i++)
                {
                    // The video's current frame is copied onto its entity each frame. This relies
                    // on listaVideosEscenario and both entity lists having equal counts, which
                    // LoadScene guarantees.
                    listaEntidadesVideosEscenario[i].texture = listaVideosEscenario[i].Texture;
                    listaEntidadesVideosEscenario[i].Draw(dBase.AvatarPrimerJugador.CameraView, dBase.AvatarPrimerJugador.CameraProjection);                    
                    listaEntidadesCuadriculasEscenario[i].Draw(dBase.AvatarPrimerJugador.CameraView, dBase.AvatarPrimerJugador.CameraProjection);                    
                }
                dBase.ParticulaCelebracion.Draw();
                for (int i = 0; i < dBase.ListaParticulasCelebracionPequenas.Count; i++)
                {
                    dBase.ListaParticulasCelebracionPequenas[i].Draw();
                }
                DrawAvataresAmigos();
                for (int i = 0; i < dBase.scene.Count; i++)
                {
                    dBase.scene[i].Draw(dBase.AvatarPrimerJugador.CameraView, dBase.AvatarPrimerJugador.CameraProjection);
                }
                DrawParticulas();
                base.GraphicsDevice.SetRenderTarget(null);
                //-------------------------------


                //--------PARA QUE NO SE VEAN LINEAS RARAS AL HACER ZOOM SOBRELA TEXTUURA, SE AHCE UN TARGET SET COMPLETO CON LAS ENTIDAD
                base.GraphicsDevice.SetRenderTarget(escena2RenderTarget);
                // Ring pass into a back-buffer-sized target. When texture changes are enabled, the
                // ring texture is chosen by mode index from the six loaded textures.
                graphics.GraphicsDevice.Clear(Color.Transparent);

                for (int i = 0; i < listaEscenariosPrin.Count; i++)
                {                   
                    if (cambioDeTexturaRingPermitido)
                    {
                        listaEscenariosPrin[i].texture = listaTexturasRing[(int)dBase.TipoPartida];
                    }
                    listaEscenariosPrin[i].Draw(dBase.AvatarPrimerJugador.CameraView, dBase.AvatarPrimerJugador.CameraProjection);//solo dibujamos 1, como la camara no se mueve no hay problema
                }

                base.GraphicsDevice.SetRenderTarget(null);
                //-------------------

                bool algunoMuerto = dBase.AvatarPrimerJugador.MuertoDelTodo || dBase.AvatarSegundoJugador.MuertoDelTodo;

                // PorcentajeColorRTT tints the scene, clamped to 0..1. It drops by 0.02 per ms
                // once a fighter is fully down and rises by 0.001 per ms otherwise. At 16 ms that
                // is 0.32 down, about four frames to black, and 0.016 up, about 63 frames back to
                // full colour. Any active super punch is cancelled while a fighter is down.
                if (algunoMuerto)
                {
                    dBase.CancelarCualquierTipoDeSuperHostia();
                    dBase.PorcentajeColorRTT -= 0.02f * dBase.GameTime.ElapsedGameTime.Milliseconds;
                }
                else
                {
                    dBase.PorcentajeColorRTT += 0.001f * dBase.GameTime.ElapsedGameTime.Milliseconds;
                }

                if (dBase.PorcentajeColorRTT <= 0)
                {
                    dBase.PorcentajeColorRTT = 0;
                }

                if (dBase.PorcentajeColorRTT >= 1)
                {
                    dBase.PorcentajeColorRTT = 1;
                }

                if (dBase.SuperHostiasActivadasPrimerJugador || dBase.SuperHostiasActivadasSegundoJugador)
                {
                    // While either player's super punch is active, slow motion runs and the effect
                    // fades in. Its tint is white for the first player, blue for the second and
                    // green for both; later assignments override earlier ones, so both active ends
                    // green.
                    dBase.ActivarTiempoBala(0.5f, 0.1f);

                    

                    if (dBase.SuperHostiasActivadasPrimerJugador)
                    {
                        fondoSuperHostia.DiffuseColor = Color.White.ToVector3();
                    }
                    if (dBase.SuperHostiasActivadasSegundoJugador)
                    {
                        fondoSuperHostia.DiffuseColor = Color.Blue.ToVector3();
                    }

                    if (dBase.SuperHostiasActivadasPrimerJugador && dBase.SuperHostiasActivadasSegundoJugador)
                    {
                        fondoSuperHostia.DiffuseColor = Color.Green.ToVector3();
                    }
                    fondoSuperHostia.IncrementarFading(9 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                }
                else
                {
                    
                    fondoSuperHostia.DecrementarFading(9 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                }
                

                // Advances the animation while the effect is visible at all, at 0.13 frames per ms
                // (about 2 per 16 ms update). It wraps at 9, so the truncated index stays within
                // the nine loaded frames 0..8.
                if (fondoSuperHostia.Fading > 0)
                {
                    frameActualFondoSuperHostia += 0.13f * dBase.GameTime.ElapsedGameTime.Milliseconds;
                    if (frameActualFondoSuperHostia >= 9)
                    {
                        frameActualFondoSuperHostia = 0;
                    }
                    fondoSuperHostia.Texture = listaTexturasFondoSuperHostia[(int)frameActualFondoSuperHostia];
                }

                //----- LIMPIAMOS LA PANTALLA Y DIBUJAMOS LAS ENTIDADES QUE VAN ENCIMA DE LA SOMBRA       

                //FONDO GENERAL
                fondoParaDibujarTodosLosRTT.DiffuseColor = dBase.PorcentajeColorRTT * Color.White.ToVector3();
                // The scene layer is drawn blurred and dimmed by PorcentajeColorRTT; for example,
                // 0.5 draws it at half white.
                fondoParaDibujarTodosLosRTT.Texture = escenaRenderTarget;
                fondoParaDibujarTodosLosRTT.DrawGaussian();

                //SUPERHOSTIAS
                fondoSuperHostia.Draw();

                //ronda
                fondoParaDibujarTodosLosRTT.Texture = escena2RenderTarget;
                fondoParaDibujarTodosLosRTT.DrawRTT();

                dBase.FondoTimeOut.Draw();

                DrawShadows();

                // KO shows when neither fighter has full health and Perfect when at least one
                // does. Both fade in as the scene colour fades out (fading = 1 -
                // PorcentajeColorRTT).
                if (!dBase.AvatarPrimerJugador.VidaCompleta && !dBase.AvatarSegundoJugador.VidaCompleta)
                {
                    dBase.FondoKO.Fading =  1 - dBase.PorcentajeColorRTT;
                }
                else
                {
                    dBase.FondoKO.Fading = 0;
                }
                if (dBase.AvatarPrimerJugador.VidaCompleta || dBase.AvatarSegundoJugador.VidaCompleta)
                {
                    dBase.FondoPerfect.Fading =  1 - dBase.PorcentajeColorRTT;
                }
                else
                {
                    dBase.FondoPerfect.Fading = 0;
                }


                dBase.FondoKO.Draw();
                dBase.FondoPerfect.Draw();
                // Restores a white tint so the avatar layers are drawn uncoloured. The second
                // avatar is drawn fully opaque, and the first follows its own Fading.
                fondoParaDibujarTodosLosRTT.DiffuseColor = Color.White.ToVector3();

                fondoParaDibujarTodosLosRTT.Texture = AvatarSegundoJugadorRenderTarget;
                fondoParaDibujarTodosLosRTT.Fading = 1;
                fondoParaDibujarTodosLosRTT.DrawRTT();

                //AVATAR PRINCIPAL
                fondoParaDibujarTodosLosRTT.Texture = avatarPrincipalRenderTarget;
                fondoParaDibujarTodosLosRTT.Fading = dBase.AvatarPrimerJugador.Fading;
                fondoParaDibujarTodosLosRTT.DrawRTT();
            }
        }

        /// <summary>
        /// Draws every always-drawn particle system into whatever render target is current, which
        /// is escenaRenderTarget when called from DrawAssets.
        /// </summary>
        private void DrawParticulas()
        {
            for (int i = 0; i < listaParticulasQueSeDibujanSiempre.Count; i++)
            {
                listaParticulasQueSeDibujanSiempre[i].Draw();
            }
        }

        /// <summary>
        /// Builds the shadow layer. It clears the small shadow target and projects both fighters
        /// and every crowd avatar onto plane with one shadow matrix. The result is blurred through
        /// fondoParaDibujarTodosLosRTT for DrawShadows to use later. The light's X and Z are
        /// negated before Matrix.CreateShadow, and both fighters use the first player's camera, the
        /// one every 3D pass draws with.
        /// </summary>
        private void CalculateShadows()
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            base.GraphicsDevice.SetRenderTarget(shadowRenderTarget);
            graphics.GraphicsDevice.Clear(Color.Transparent);

            Matrix mShadow = Matrix.CreateShadow(new Vector3(-dBase.lightDirection.X, dBase.lightDirection.Y, -dBase.lightDirection.Z), plane);

            dBase.AvatarPrimerJugador.GenerateShadow(dBase.AvatarPrimerJugador.CameraView, dBase.AvatarPrimerJugador.CameraProjection, mShadow);
            dBase.AvatarSegundoJugador.GenerateShadow(dBase.AvatarPrimerJugador.CameraView, dBase.AvatarPrimerJugador.CameraProjection, mShadow);
            for (int i = 0; i < dBase.ListaAmigosAvatar.Count; i++)
            {
                dBase.ListaAmigosAvatar[i].GenerateShadow(mShadow);
            }
            base.GraphicsDevice.SetRenderTarget(null);

            fondoParaDibujarTodosLosRTT.Texture = shadowRenderTarget;
            fondoParaDibujarTodosLosRTT.GenerateRTTBlurShadow();
        }

        /// <summary>
        /// Draws each fighter into its own transparent back-buffer-sized target, so DrawAssets can
        /// layer them over the scene with separate fading. The punch effect sprites go into the
        /// first player's target.
        /// </summary>
        private void CalcularRTTAvatares()
        {
            graphics.GraphicsDevice.Clear(Color.Black);
            base.GraphicsDevice.SetRenderTarget(AvatarSegundoJugadorRenderTarget);
            graphics.GraphicsDevice.Clear(Color.Transparent);
            dBase.AvatarSegundoJugador.Draw();            
            base.GraphicsDevice.SetRenderTarget(null);

            graphics.GraphicsDevice.Clear(Color.Black);
            base.GraphicsDevice.SetRenderTarget(avatarPrincipalRenderTarget);
            graphics.GraphicsDevice.Clear(Color.Transparent);
            dBase.AvatarPrimerJugador.Draw();
            
            
            //la textura de las super hostias es cuadrada, para que no salga estirada en el zoom de rtt la dibujamos en su sitio
            dBase.OstiaFuerte.Draw();
            dBase.OstiaDebil.Draw();
            dBase.OstiaFallida.Draw();
            
            base.GraphicsDevice.SetRenderTarget(null);
        }

        /// <summary>
        /// Draws the blurred shadow layer, so CalculateShadows must have run earlier in the same
        /// frame.
        /// </summary>
        private void DrawShadows()
        {
            fondoParaDibujarTodosLosRTT.DrawRTTShadow();
        }

        /// <summary>
        /// Draws every crowd avatar into the current render target, passing the first player avatar
        /// to each.
        /// </summary>
        private void DrawAvataresAmigos()
        {
            for (int i = 0; i < dBase.ListaAmigosAvatar.Count; i++)
            {
                dBase.ListaAmigosAvatar[i].Draw(dBase.AvatarPrimerJugador);
            }
        }

        /// <summary>
        /// Draws every 2D layer back to front: HUD, fighters' 2D parts, help, round banner, pause,
        /// menu panels and rows, purchase badge, difficulty, results, overlays and finally the
        /// ranking. Visibility comes from each object's Fading set in Update, so only the clock and
        /// the no-saves badge are drawn conditionally. Update also calls this once, when press
        /// start is accepted.
        /// </summary>
        private void Draw2DAssets()
        {
            fondoCameraElegida.Draw();
            fondoFuegoPrincipal.Draw();
            fondoFuegoSecundario.Draw();            
            if (temporizadorPartida.ActualTime < 9999)
            {
                marcadorTiempoPartida.Draw();
            }
            dBase.MarcadorAlgunoEnElSuelo.Draw();
            dBase.FondoBotonA1.Draw();
            dBase.FondoBotonA2.Draw();
            dBase.FondoSalirDeCaida.Draw();

            dBase.ManejadorDeTextoSegundoPlayer.Draw();
            
            dBase.AvatarSegundoJugador.Draw2D();
            
            dBase.AvatarPrimerJugador.Draw2D();


            fondoAyudaSparring.Draw();
            
            dBase.FondoSiguienteRonda.Draw();
            dBase.MarcadorRondaActual.Draw();
           
            dBase.FondoEsperandoAPlayerDos.Draw();
            
            fondoPause.Draw();
            // The menu base and ropes copy the main menu panel's fade.
            fondoMenuBase.Fading = fondoMenu.Fading;
            fondoMenuCuerdas.Fading = fondoMenu.Fading;
            fondoMenuBase.Draw();
            fondoMenuCuerdas.Draw();
            fondoMenu.Draw();
            
            fondoPurchase.Draw();
            //***Trial mode
            if (EstamosEnTrialMode())
            {
                // The third menu row swaps its texture each frame according to trial state.
                listaFondosOpcion[2].Texture = texturaOpcion3Trial;
            }
            else
            {
                listaFondosOpcion[2].Texture = texturaOpcion3Normal;
            }


            // Menu rows and scenario thumbnails fade with the menu panel.
            for (int i = 0; i < listaFondosOpcion.Count; i++)
            {
                listaFondosOpcion[i].Fading = fondoMenu.Fading;
                listaFondosOpcion[i].Draw();
            }

            for (int i = 0; i < listaFondosEscenario.Count; i++)
            {
                listaFondosEscenario[i].Fading = fondoMenu.Fading;
                listaFondosEscenario[i].Draw();
            }
            fondoDificultad.Draw();
           
            fondoResumen.Draw();
            manejadorDeTextoResumen.Draw();


            if (dBase.NoSaves)
            {
                fondoNoSaves.Draw();
            }

            fondoNuestrosJuegos.Draw();

            fondoAyuda.Draw();

            fondoOpciones.Draw();


            // Sets the option highlights and fades right before they are drawn.
            ActualizarFadeOpciones();
            fondoEsquemaControlPrimerJugador.Draw();
            fondoEsquemaControlSegundoJugador.Draw();
            fondoTipoCamera.Draw();
            fondoInvertirEjes.Draw();
            
            textoTipoCamera.Draw();
            textoInvertirEjes.Draw();
            
            fondoVolumenFX.Draw();
            textoVolumenFX.Draw();
            fondoVolumenMusica.Draw();
            textoVolumenMusica.Draw();



            
            fondoRanking.Draw();

            manejadorDeTextoHighscores.Draw();
        }

        /// <summary>
        /// Refreshes the options screen. Each control-scheme image follows its avatar's
        /// EsquemaControl, indexing the four loaded A..D textures. The highlighted row gets
        /// MaxFading 1 and the rest 0.25, and every row takes fondoOpciones.Fading. For example,
        /// index 2 leaves the FX volume row fully bright and dims the others to a quarter; indices
        /// 4 and 5 each brighten one scheme image.
        /// </summary>
        private void ActualizarFadeOpciones()
        {
            fondoEsquemaControlPrimerJugador.Texture  = listaTexturasEsquemaControlPJ[(int)dBase.AvatarPrimerJugador.EsquemaControl];
            fondoEsquemaControlSegundoJugador.Texture = listaTexturasEsquemaControlSJ[(int)dBase.AvatarSegundoJugador.EsquemaControl];
            switch (indiceOpcionEnAyuda)
            {
                case 0:
                        fondoEsquemaControlPrimerJugador.MaxFading = 0.25f;
                        fondoEsquemaControlSegundoJugador.MaxFading = 0.25f;
                        fondoTipoCamera.MaxFading = 1f;
                        textoTipoCamera.MaxFading = 1f;
                        fondoInvertirEjes.MaxFading = 0.25f;
                        textoInvertirEjes.MaxFading = 0.25f;
                        fondoVolumenFX.MaxFading = 0.25f;
                        textoVolumenFX.MaxFading = 0.25f;
                        fondoVolumenMusica.MaxFading = 0.25f;
                        textoVolumenMusica.MaxFading = 0.25f;
                    break;
                case 1:
                        fondoEsquemaControlPrimerJugador.MaxFading = 0.25f;
                        fondoEsquemaControlSegundoJugador.MaxFading = 0.25f;
                        fondoTipoCamera.MaxFading = 0.25f;
                        textoTipoCamera.MaxFading = 0.25f;
                        fondoInvertirEjes.MaxFading = 1f;
                        textoInvertirEjes.MaxFading = 1f;
                        fondoVolumenFX.MaxFading = 0.25f;
                        textoVolumenFX.MaxFading = 0.25f;
                        fondoVolumenMusica.MaxFading = 0.25f;
                        textoVolumenMusica.MaxFading = 0.25f;
                    break;
                case 2:
                        fondoEsquemaControlPrimerJugador.MaxFading = 0.25f;
                        fondoEsquemaControlSegundoJugador.MaxFading = 0.25f;
                        fondoTipoCamera.MaxFading = 0.25f;
                        textoTipoCamera.MaxFading = 0.25f;
                        fondoInvertirEjes.MaxFading = 0.25f;
                        textoInvertirEjes.MaxFading = 0.25f;
                        fondoVolumenFX.MaxFading = 1f;
                        textoVolumenFX.MaxFading = 1f;
                        fondoVolumenMusica.MaxFading = 0.25f;
                        textoVolumenMusica.MaxFading = 0.25f;
                    break;
                case 3:
                        fondoEsquemaControlPrimerJugador.MaxFading = 0.25f;
                        fondoEsquemaControlSegundoJugador.MaxFading = 0.25f;
                        fondoTipoCamera.MaxFading = 0.25f;
                        textoTipoCamera.MaxFading = 0.25f;
                        fondoInvertirEjes.MaxFading = 0.25f;
                        textoInvertirEjes.MaxFading = 0.25f;
                        fondoVolumenFX.MaxFading = 0.25f;
                        textoVolumenFX.MaxFading = 0.25f;
                        fondoVolumenMusica.MaxFading = 1f;
                        textoVolumenMusica.MaxFading = 1f;
                    break;
                case 4:
                        fondoEsquemaControlPrimerJugador.MaxFading = 1f;
                        fondoEsquemaControlSegundoJugador.MaxFading = 0.25f;
                        fondoTipoCamera.MaxFading = 0.25f;
                        textoTipoCamera.MaxFading = 0.25f;
                        fondoInvertirEjes.MaxFading = 0.25f;
                        textoInvertirEjes.MaxFading = 0.25f;
                        fondoVolumenFX.MaxFading = 0.25f;
                        textoVolumenFX.MaxFading = 0.25f;
                        fondoVolumenMusica.MaxFading = 0.25f;
                        textoVolumenMusica.MaxFading = 0.25f;
                    break;
                case 5:
                        fondoEsquemaControlPrimerJugador.MaxFading = 0.25f;
                        fondoEsquemaControlSegundoJugador.MaxFading = 1f;
                        fondoTipoCamera.MaxFading = 0.25f;
                        textoTipoCamera.MaxFading = 0.25f;
                        fondoInvertirEjes.MaxFading = 0.25f;
                        textoInvertirEjes.MaxFading = 0.25f;
                        fondoVolumenFX.MaxFading = 0.25f;
                        textoVolumenFX.MaxFading = 0.25f;
                        fondoVolumenMusica.MaxFading = 0.25f;
                        textoVolumenMusica.MaxFading = 0.25f;
                     break;
             }
             fondoEsquemaControlPrimerJugador.Fading = fondoOpciones.Fading;
             fondoEsquemaControlSegundoJugador.Fading = fondoOpciones.Fading;
             fondoTipoCamera.Fading = fondoOpciones.Fading;
             textoTipoCamera.Fading = fondoOpciones.Fading;
             fondoInvertirEjes.Fading = fondoOpciones.Fading;
             textoInvertirEjes.Fading = fondoOpciones.Fading;

             fondoVolumenFX.Fading = fondoOpciones.Fading;
             textoVolumenFX.Fading = fondoOpciones.Fading;
             fondoVolumenMusica.Fading = fondoOpciones.Fading;
             textoVolumenMusica.Fading = fondoOpciones.Fading;
        } 

        /// <summary>
        /// Both camera properties return the first player avatar's camera, the camera every 3D pass
        /// in DrawAssets uses.
        /// </summary>
        public Matrix CameraView
        {
            get
            {
                return dBase.AvatarPrimerJugador.CameraView;
            }
        }

        public Matrix CameraProjection
        {
            get
            {
                return dBase.AvatarPrimerJugador.CameraProjection;
            }            
        }        

        /// <summary>
        /// Unloads the assets held by the second ContentManager before the base call.
        /// </summary>
        protected override void UnloadContent()
        {
            // Unload any non ContentManager content here
            content.Unload();
            base.UnloadContent();
        }

        /// <summary>
        /// Converts degrees to radians as 2 * pi * degree / 360; for example, 90 gives pi / 2.
        /// </summary>
        private float GetRadians(float degree)
        {
            return ((2 * degree * (float)Math.PI) / 360);
        }

        /// <summary>
        /// Updates the three punch effect sprites; the gameTime argument is not read.
        /// </summary>
        private void UpdateParticulas(GameTime gameTime)
        {
            dBase.OstiaFuerte.Update();
            dBase.OstiaDebil.Update();
            dBase.OstiaFallida.Update();
        }

        /// <summary>
        /// Replays any stopped scene video so they loop. In the menu, menu music keeps playing and
        /// every match track is stopped. In a match, menu music stops, and when the current track
        /// ends the index moves on and wraps to 0. Then all tracks are stopped and that one
        /// restarts; with three tracks, index 2 ending gives 3, which wraps to 0.
        /// </summary>
        private void UpdateMusicas()
        {
            for (int i = 0; i < listaVideosEscenario.Count; i++)
            {
                if (!listaVideosEscenario[i].IsPlaying())
                {
                    listaVideosEscenario[i].Play();
                }
            }

            if (dBase.EstadosJuego == cEstadosJuego.menu)
            {                
                if (!dBase.MusicaMenu.IsPlaying)
                {
                    dBase.MusicaMenu.RestartAndPlay();
                }
                for (int i = 0; i < dBase.ListaMusicas.Count; i++)
                {
                    dBase.ListaMusicas[i].Stop();
                }
            }
            else
            {
                dBase.MusicaMenu.Stop();
                // IndiceMusicaActual must be a valid index into ListaMusicas at this point.
                if (!dBase.ListaMusicas[dBase.IndiceMusicaActual].IsPlaying)
                {
                    dBase.IndiceMusicaActual++;
                    if (dBase.IndiceMusicaActual >= dBase.ListaMusicas.Count)
                    {
                        dBase.IndiceMusicaActual = 0;
                    }
                    for (int i = 0; i < dBase.ListaMusicas.Count; i++)
                    {
                        dBase.ListaMusicas[i].Stop();
                    }
                    dBase.ListaMusicas[dBase.IndiceMusicaActual].RestartAndPlay();
                }
            }            
        }

        /// <summary>
        /// Positions the clock by digit count: x 512 below 10, 542 below 100 and 547 otherwise, so
        /// the centred digits shift as the count shrinks. The value is truncated to whole seconds;
        /// for example, 59.7 shows 59.
        /// </summary>
        private void UpdateMarcadorPartida()
        {
            if (temporizadorPartida.ActualTime < 10)
            {
                marcadorTiempoPartida.Position2D = new Vector2(512, -100);
            }
            else if (temporizadorPartida.ActualTime < 100)
            {
                marcadorTiempoPartida.Position2D = new Vector2(512 + 30, -100);
            }
            else
            {
                marcadorTiempoPartida.Position2D = new Vector2(512 + 35, -100);
            }
            marcadorTiempoPartida.SetValue((int)temporizadorPartida.ActualTime);
        }
       

        /// <summary>
        /// First half of the per-frame update, run before the HUD and avatars. It clears the
        /// results and ranking text, because UpdateHighscores rebuilds the ranking with +=, which
        /// would otherwise grow every frame. It also picks the help page, reads both pads when
        /// asked and forces neutral input while that timer runs outside pause. Finally it refreshes
        /// option texts, animates the fire sprites and menu splines and fades HUD pieces.
        /// </summary>
        private void UpdateBasicsA(GameTime gameTime, bool updateInputSate)
        {
            dBase.AvatarPrimerJugador.DibujarEnDebugAcumuladoGolpes();
            UpdateParticulas(gameTime);


            manejadorDeTextoResumen.Texto = "";
           
            manejadorDeTextoHighscores.Texto = "";


                       

            if (dBase.EstadosJuego == cEstadosJuego.menu)
            {
                // Runs on every menu frame.
                dBase.ResetearTodoPorEstarEnMenu();
            }
            else
            {
                switch (dBase.TipoPartida)
                {
                    case cTipoPartida.Exit:
                        break;
                    case cTipoPartida.FreeStyle:
                        // Help images are indexed in mode order, FreeStyle at 0 through TwoPlayers
                        // at 4.
                        fondoAyuda.Texture = listaTexturasAyuda[0];
                        break;
                    case cTipoPartida.KingOfTheRing:
                        fondoAyuda.Texture = listaTexturasAyuda[1];
                        break;
                    case cTipoPartida.TenMinutes:
                        fondoAyuda.Texture = listaTexturasAyuda[2];
                        break;
                    case cTipoPartida.Survivor:
                        fondoAyuda.Texture = listaTexturasAyuda[3];
                        break;
                    case cTipoPartida.TwoPlayers:                  
                        fondoAyuda.Texture = listaTexturasAyuda[4];
                        break;
                    default:
                        break;
                }
            }

            // Until the boot reaches refrescando this is false, so the stored pad states are not
            // refreshed here.
            if (updateInputSate)
            {
                dBase.gamepadStatePJ = GamePad.GetState(dBase.PlayerIndexPrimerJugador);
                dBase.gamepadStateSJ = GamePad.GetState(dBase.PlayerIndexSegundoJugador);
            }

            // The forced-neutral check runs before the timer update and is skipped while paused,
            // so the pause screen always sees real input.
            bool forzarGamepadNeutro = false;
            if (dBase.EstadosJuego != cEstadosJuego.pausado)
            {
                if (!temporizadorGamepadNeutroForzado.GetZero())
                {
                    forzarGamepadNeutro=true;
                }
            }

            temporizadorGamepadNeutroForzado.Update(gameTime);

            if (forzarGamepadNeutro)
            {
                dBase.gamepadStatePJ = dBase.gamepadNeutralState;
                dBase.gamepadStateSJ = dBase.gamepadNeutralState;
            }
           
            if (fondoOpciones.Fading >= 0)
            {
                if (dBase.CameraEspecial)
                {
                    textoTipoCamera.Texto = "Lateral";
                }
                else
                {
                    textoTipoCamera.Texto = "Normal";
                }
                textoInvertirEjes.Texto = dBase.EjesInvertidos.ToString();
                textoVolumenFX.Texto = ((int)(100 * dBase.SoundManager.VolumenFx)).ToString();
                textoVolumenMusica.Texto = ((int)(100 * dBase.SoundManager.VolumenMusica)).ToString();
            }

            // Every 0.03 s both fire sprites advance one frame, wrapping after the last of the
            // nine textures.
            if (temporizadorFondoFuego.GetZero())
            {
                temporizadorFondoFuego.ActualTime = 0.03f;
                indiceFondoFuego++;
                if (indiceFondoFuego > listaTexturasFuego.Count -1)
                {
                    indiceFondoFuego = 0;
                }
                fondoFuegoPrincipal.Texture = listaTexturasFuego[indiceFondoFuego];
                fondoFuegoSecundario.Texture = listaTexturasFuego[indiceFondoFuego];
            }
            temporizadorFondoFuego.Update(gameTime);

            fondoMenuBase.Position = dBase.SplinePosicionMenuBase.GetActualPoint2D();
            fondoMenuCuerdas.Position = dBase.SplinePosicionMenuCuerdas.GetActualPoint2D();

            // The fire sprites fade out while a fighter is fully down and fade back in otherwise.
            if (dBase.AvatarPrimerJugador.MuertoDelTodo || dBase.AvatarSegundoJugador.MuertoDelTodo )
            {
                fondoFuegoPrincipal.DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                fondoFuegoSecundario.DecrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
            }
            else
            {
                fondoFuegoPrincipal.IncrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
                fondoFuegoSecundario.IncrementarFading(4 * gameTime.ElapsedGameTime.Milliseconds);
            }

            // The first fire slides right 4 units per ms while that player can trigger a super
            // punch, stopping at x 200 (512 - 312), and slides back to x -200 otherwise. At 16 ms
            // it moves 64 units a frame, so the 400-unit trip takes about seven frames.
            Vector2 posFuegoPrin = fondoFuegoPrincipal.Position;
            if (dBase.AvatarPrimerJugador.PoderSuperHostiaActivable)
            {
                posFuegoPrin.X += 4 * dBase.GameTime.ElapsedGameTime.Milliseconds;
                if (posFuegoPrin.X >= -312 + 512)
                {
                    posFuegoPrin.X=-312 + 512;
                }
            }
            else
            {
                posFuegoPrin.X -= 4 * dBase.GameTime.ElapsedGameTime.Milliseconds;
                if (posFuegoPrin.X <= -200)
                {
                    posFuegoPrin.X = -200;
                }
            }            
            fondoFuegoPrincipal.Position = posFuegoPrin;

            // Mirror of the first fire for the second player: it slides left to x 824 (512 + 312)
            // when the power is available and back to x 1224 otherwise.
            Vector2 posFuegoSec = fondoFuegoSecundario.Position;
            if (dBase.AvatarSegundoJugador.PoderSuperHostiaActivable)
            {
                posFuegoSec.X -= 4 * dBase.GameTime.ElapsedGameTime.Milliseconds;
                if (posFuegoSec.X <= 512 + 312)
                {
                    posFuegoSec.X = 512 + 312;
                }
            }
            else
            {
                posFuegoSec.X += 4 * dBase.GameTime.ElapsedGameTime.Milliseconds;
                if (posFuegoSec.X >= 1024 + 200)
                {
                    posFuegoSec.X = 1024 + 200;
                }
            }           
            fondoFuegoSecundario.Position = posFuegoSec;

            for (int i = 0; i < listaFondosOpcion.Count; i++)
            {
                
                    // Row i sits at (570, -180 - 55i), so row 2 is at y -290. The row matching the
                    // selected mode also gets the spline's current offset, which bobs y between
                    // -10 and 10.
                    listaFondosOpcion[i].Position = new Vector2(570, -180 - (55 * i));                
                if ((int)dBase.TipoPartida == i)
                {

                    listaFondosOpcion[i].Position = new Vector2(570, -180 - (55 * i)) + splineMovimientoListaFondoOpcion.GetActualPoint2D();
                }
            }
            splineMovimientoListaFondoOpcion.Update(4 * gameTime.ElapsedGameTime.Milliseconds);

            if (dBase.AvatarPrimerJugador.MuertoDelTodo || dBase.AvatarSegundoJugador.MuertoDelTodo)
            {
                // The clock fades out while a fighter is down, and it fades in only in TenMinutes.
                marcadorTiempoPartida.DecrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);                
            }
            else
            {
                if (dBase.TipoPartida == cTipoPartida.TenMinutes)
                {
                    marcadorTiempoPartida.IncrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                }
            }

            // The FreeStyle help overlay only shows in that mode.
            if (dBase.TipoPartida == cTipoPartida.FreeStyle)
            {
                fondoAyudaSparring.Fading = 1;
            }
            else
            {
                fondoAyudaSparring.Fading = 0;
            }
            // The camera indicator is hidden in TwoPlayers and while a fighter is down.
            if (dBase.TipoPartida == cTipoPartida.TwoPlayers || dBase.AvatarPrimerJugador.MuertoDelTodo || dBase.AvatarSegundoJugador.MuertoDelTodo )
            {
                fondoCameraElegida.DecrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
            }
            else
            {
                fondoCameraElegida.IncrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
            }

            temporizadorEspera.Update(gameTime);
        }
       
        /// <summary>
        /// Second half of the per-frame update. It updates the crowd avatars and the menu avatar,
        /// which is active while any full-screen panel is fully shown. It then copies this frame's
        /// pad states into the last-state slots used by the DPad release checks, and finally
        /// updates dBase and the components. The copy must come after all input handling in the
        /// frame.
        /// </summary>
        private void UpdateBasicsB()
        {
            for (int i = 0; i < dBase.ListaAmigosAvatar.Count; i++)
            {
                dBase.ListaAmigosAvatar[i].Update();
            }

            bool activoAvatar = fondoMenu.Fading >= 1 || fondoRanking.Fading >= 1 || fondoAyuda.Fading >= 1 || fondoOpciones.Fading >= 1 || fondoNuestrosJuegos.Fading >= 1 || fondoResumen.Fading>=1;

            dBase.AvatarMenu.Update(activoAvatar);

            dBase.gamepadLastStatePJ = dBase.gamepadStatePJ;
            dBase.gamepadLastStateSJ = dBase.gamepadStateSJ;


            dBase.Update();
            base.Update(dBase.GameTime);
        }

        /// <summary>
        /// Display names for the difficulties; any other value gives an empty string.
        /// </summary>
        private string GetDificultadActualEnString(cDificultad dif)
        {
            switch (dif)
            {
                case cDificultad.muyFacil:
                    return "Very Easy";                    
                case cDificultad.facil:
                    return "Easy";
                case cDificultad.normal:
                    return "Normal";
                case cDificultad.dificil:
                    return "Hard";
                case cDificultad.locura:
                    return "Impossible";                    
                default:
                    return "";
            }
        }

        /// <summary>
        /// Display names for the modes; TenMinutes reports two minutes in trial mode, matching the
        /// 120 s clock.
        /// </summary>
        private string GetTipoPartidaActualEnString(cTipoPartida partida)
        {
            switch (partida)
            {
                case cTipoPartida.FreeStyle:
                    return "SPARRING";
                case cTipoPartida.KingOfTheRing:
                    return "KING OF THE RING";
                case cTipoPartida.TenMinutes:
                    if (EstamosEnTrialMode())
                    {
                        return "TWO MINUTES";
                    }
                    else
                    {
                        return "TEN MINUTES";
                    }                    
                case cTipoPartida.Survivor:
                    return "SURVIVOR";
                case cTipoPartida.TwoPlayers:
                    return "TWO PLAYERS";
                case cTipoPartida.Exit:
                    return "";
                default:
                    return "";
            }
        }

        private void UpdateResumen(GameTime gameTime)
        {
            // The results text is fetched from the first avatar only while the panel is visible,
            // and it follows the panel's fade.
            if (fondoResumen.Fading > 0)
            {
                manejadorDeTextoResumen.Texto = dBase.AvatarPrimerJugador.GetStringResumen();
            }
            manejadorDeTextoResumen.Fading = fondoResumen.Fading;
        }

        private void UpdateHighscores(GameTime gameTime)
        {
            // Builds the ranking page for the chosen mode: a title and, for each of the five
            // difficulties, the local and global best. The text is appended, so it relies on
            // UpdateBasicsA having cleared it this frame.
            if (fondoRanking.Fading > 0)
            {
                manejadorDeTextoHighscores.Texto += GetTipoPartidaActualEnString((cTipoPartida)indicePaginaEstadisticasEnBaseAModoDeJuego) + "\n\n";
                for (int i = 0; i < NUM_DIFICULTADES; i++)
                {
                    manejadorDeTextoHighscores.Texto += GetDificultadActualEnString((cDificultad)i) + " = ";
                    manejadorDeTextoHighscores.Texto += " LOCAL: " + highScoreLocal[indicePaginaEstadisticasEnBaseAModoDeJuego, i];


                    manejadorDeTextoHighscores.Texto += " and GLOBAL: " + highScoreGlobal[indicePaginaEstadisticasEnBaseAModoDeJuego, i] + "\n\n";
                }
            }
            manejadorDeTextoHighscores.Fading = fondoRanking.Fading;
        }       

        /// <summary>
        /// One frame of game logic in fixed order: part A (input and HUD animation), HUD and menus,
        /// avatar motion, clock display, part B (components and last pad state), results, ranking,
        /// music.
        /// </summary>
        private void UpdateAllAssets(GameTime gameTime, bool updateInputSate)
        {
            UpdateBasicsA(gameTime, updateInputSate);           
            
            UpdateHUD();
            UpdateAvatar();

            UpdateMarcadorPartida();

            UpdateBasicsB();

            UpdateResumen(gameTime);
            UpdateHighscores(gameTime);

            UpdateMusicas();
        }

        protected override void Update(GameTime gameTime)
        {          
            // Every later call this frame reads the time from dBase, so it is stored first.
            dBase.GameTime = gameTime;  

            dBase.UpdateSec();

            // Boot state machine. The first state creates the intro visuals and waits 0.5 s.
            // cargando calls LoadAssets once per frame until it reports done, and video lets any
            // pad skip after 2 s. The press-start states pick the controlling pad and open storage
            // selection, and cargarHighscores waits for a device or no-saves. The intro animation
            // and fades follow, and refrescando runs the game with live input.
            switch (estadosGlobales)
            {
                case cEstadosGlobales.logoGarvovik:
                    // These objects are created here rather than in LoadContent, and Draw's early
                    // states depend on them.
                    temporizadorAntesDePoderQuitarVideoGarvovik = new cTimer();
                    videoGarvovik = new cVideo(dBase, "videoIntro", 100, 25, 100);
                    videoGarvovik.Fading = 1;
                    videoGarvovik.Play();
                    videoGarvovik.Update();
                    logoGarvovik = new cObject2D(dBase, "logoGarvovik", new Vector2(512, 384-768), new Vector2(1024, 768));
                    logoGarvovik.Fading = 1;

                    texturaPressStartLoading = dBase.game.Content.Load<Texture2D>("Texturas/fondoPressStartLoading");
                    fondoPressStart = new cObject2D(dBase, "fondoPressStart", new Vector2(512, 384-768), new Vector2(1024, 768));
                    fondoPressStart.Fading = 1;
                    fondoPressStartParpadeo = new cObject2D(dBase, "fondoPressStart_parpadeo", new Vector2(512, 384-768), new Vector2(1024, 768));
                    fondoPressStart.Fading = 1;

                    manejadorDeTextoEstadosCarga = new cTextWriter(dBase);
                    manejadorDeTextoEstadosCarga.Size = 31;
                    manejadorDeTextoEstadosCarga.Position2D = new Vector2(99900, 384 - 768 - 284);
                    manejadorDeTextoEstadosCarga.Fading = 1;
                    manejadorDeTextoEstadosCarga.Texto = "LOADING...";

                temporizadorLogoGarvovik.ActualTime = 0.5f;
                    estadosGlobales = cEstadosGlobales.pasandoACargar;
                   break;
                case cEstadosGlobales.pasandoACargar:
                    if (temporizadorLogoGarvovik.GetZero())
                    {
                        estadosGlobales = cEstadosGlobales.cargando;
                    }
                   temporizadorLogoGarvovik.Update(gameTime);
                    break;
                case cEstadosGlobales.cargando:
                    if (LoadAssets())
                    {
                        
                        temporizadorAntesDePoderQuitarVideoGarvovik.ActualTime = 2;
                        videoGarvovik.Play();
                        estadosGlobales = cEstadosGlobales.video;
                    }
                    break;
                case cEstadosGlobales.video:
                    logoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    manejadorDeTextoEstadosCarga.Fading = logoGarvovik.Fading;


                    // After the 2 s guard, any of A, X, Y, B, Start or Back on any of the four
                    // pads stops the video.
                    if (temporizadorAntesDePoderQuitarVideoGarvovik.GetZero())
                    {
                        bool cancelarVideo = false;
                        for (int i = 0; i < 4; i++)
                        {
                            if (GamePad.GetState((PlayerIndex) i).Buttons.A == ButtonState.Pressed)
                            {
                                cancelarVideo = true;
                            }
                            if (GamePad.GetState((PlayerIndex)i).Buttons.X == ButtonState.Pressed)
                            {
                                cancelarVideo = true;
                            }
                            if (GamePad.GetState((PlayerIndex)i).Buttons.Y == ButtonState.Pressed)
                            {
                                cancelarVideo = true;
                            }
                            if (GamePad.GetState((PlayerIndex)i).Buttons.B == ButtonState.Pressed)
                            {
                                cancelarVideo = true;
                            }
                            if (GamePad.GetState((PlayerIndex)i).Buttons.Start == ButtonState.Pressed)
                            {
                                cancelarVideo = true;
                            }
                            if (GamePad.GetState((PlayerIndex)i).Buttons.Back == ButtonState.Pressed)
                            {
                                cancelarVideo = true;
                            }
                        }
                        if (cancelarVideo)
                        {
                            videoGarvovik.Stop();
                        }
                    }
                    temporizadorAntesDePoderQuitarVideoGarvovik.Update(gameTime);

                    // Once the video stops playing, whether it ended or was skipped, menu music
                    // starts and the boot moves on to press start.
                    if (!videoGarvovik.IsPlaying())
                    {
                        dBase.MusicaMenu.RestartAndPlay();
                        estadosGlobales = cEstadosGlobales.pidiendoPressStart;
                    }
                    videoGarvovik.Update();
                    break;
                case cEstadosGlobales.pidiendoPressStart:
                    videoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    logoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    manejadorDeTextoEstadosCarga.Fading = logoGarvovik.Fading;

                    // Every 0.4 s the two press-start images swap, one at full fade and the other
                    // at zero, so the prompt blinks.
                    if (temporizadorParpadeo.GetZero())
                    {
                        temporizadorParpadeo.ActualTime = 0.4f;
                        if (fondoPressStart.Fading >= 1)
                        {
                            fondoPressStartParpadeo.Fading = 1;
                            fondoPressStart.Fading = 0;
                        }
                        else
                        {
                            fondoPressStartParpadeo.Fading = 0;
                            fondoPressStart.Fading = 1;
                        }                        
                    }
                    temporizadorParpadeo.Update(gameTime);

                    // Input is accepted only after the logo and video have faded out. Start, or A,
                    // on pad i makes that pad both players' controller, shows the loading image,
                    // draws the 2D layer once and clears SeHaHechoUnDraw. Setting i to 99999 ends
                    // the loop, so the first matching pad wins.
                    if (logoGarvovik.Fading <= 0 && videoGarvovik.Fading <= 0)
                    {
                        for (int i = 0; i < 4; i++)
                        {
                            if (GamePad.GetState((PlayerIndex)i).Buttons.Start == ButtonState.Pressed)
                            {
                                dBase.PlayerIndexPrimerJugador = (PlayerIndex.One + i);
                                dBase.PlayerIndexSegundoJugador = dBase.PlayerIndexPrimerJugador;
                                dBase.StartApretado = true;
                                fondoPressStart.Texture = texturaPressStartLoading;

                                fondoPressStartParpadeo.Texture = texturaPressStartLoading;
                                Draw2DAssets();
                                dBase.SeHaHechoUnDraw = false;
                                estadosGlobales = cEstadosGlobales.cambiandoFondoPressStart;
                                i = 99999;
                            }
                            else
                            {
                                if (GamePad.GetState((PlayerIndex)i).Buttons.A == ButtonState.Pressed)
                                {
                                    dBase.PlayerIndexPrimerJugador = (PlayerIndex.One + i);
                                    dBase.PlayerIndexSegundoJugador = dBase.PlayerIndexPrimerJugador;
                                    dBase.StartApretado = true;
                                    fondoPressStart.Texture = texturaPressStartLoading;

                                    fondoPressStartParpadeo.Texture = texturaPressStartLoading;
                                    Draw2DAssets();
                                    dBase.SeHaHechoUnDraw = false;
                                    estadosGlobales = cEstadosGlobales.cambiandoFondoPressStart;
                                    i = 99999;
                                }
                            }
                        }
                    }  
                  UpdateAllAssets(gameTime,false);
                    break;
                case cEstadosGlobales.cambiandoFondoPressStart:
                    // Waits until Draw has presented a frame, so the loading image shows before
                    // device selection, then applies the glove textures and prompts for a save
                    // device.
                    if (dBase.SeHaHechoUnDraw)
                    {
                        dBase.AsignarNuevasTexturasGuantes();
                        CargarSaveDevice();
                        estadosGlobales = cEstadosGlobales.cargarHighscores;
                        UpdateAllAssets(gameTime, false);
                    }
                    break;
                case cEstadosGlobales.cargarHighscores:
                    // Without saves the boot moves on at once. Otherwise it waits for the
                    // device-selected event and then calls CargarHighscores every frame until the
                    // first player's avatar renderer reports Ready.
                    if (dBase.NoSaves)
                    {
                        estadosGlobales = cEstadosGlobales.introduccionManual;                        
                    }
                    else
                    {
                        if (dBase.SaveDeviceSelected==true)
                        {
                            CargarHighscores();
                            if (dBase.AvatarRendererPrimerJugador.Ready)
                            {
                                estadosGlobales = cEstadosGlobales.introduccionManual;
                            }
                        }
                    }
                    UpdateAllAssets(gameTime, false);
                    break;
                case cEstadosGlobales.introduccionManual:
                    // The intro avatar plays while the boot images keep fading; the state ends
                    // when all four images are invisible and the intro reports Acabado.
                    dBase.SoundManager.BloqueoMaximosPorCarga = false;
                    videoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    logoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    manejadorDeTextoEstadosCarga.Fading = logoGarvovik.Fading;
                    fondoPressStart.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    fondoPressStartParpadeo.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    dBase.AvatarIntroduccionManual.Update();
                    if (logoGarvovik.Fading <= 0 
                        && fondoPressStart.Fading <= 0 && fondoPressStartParpadeo.Fading <= 0
                        && videoGarvovik.Fading <= 0
                        && dBase.AvatarIntroduccionManual.Acabado)
                    {
                        estadosGlobales = cEstadosGlobales.pasandoARefrescando;
                    }
                    UpdateAllAssets(gameTime, false);
                    break;
                case cEstadosGlobales.pasandoARefrescando:
                    videoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    logoGarvovik.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    manejadorDeTextoEstadosCarga.Fading = logoGarvovik.Fading;
                    fondoPressStart.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    fondoPressStartParpadeo.DecrementarFading(2 * gameTime.ElapsedGameTime.Milliseconds);
                    if (logoGarvovik.Fading <= 0 && fondoPressStart.Fading <= 0 && fondoPressStartParpadeo.Fading <= 0 && videoGarvovik.Fading <= 0)
                    {
                        estadosGlobales = cEstadosGlobales.refrescando;
                    }
                    UpdateAllAssets(gameTime, false);
                    break;
                case cEstadosGlobales.refrescando: 
                    
                    // Only this state reads live pad input each frame.
                    UpdateAllAssets(gameTime, true);
                    break;
            }
        }

        public bool GamepadConnected
        {
            get
            {
                // Returns true when the primary pad state equals the neutral state, and otherwise
                // that state's IsConnected flag.
                if (dBase.GamepadState(true) == dBase.gamepadNeutralState)
                {
                    return true;
                }
                else
                {
                    return dBase.GamepadState(true).IsConnected;
                }
            }
        }

        /// <summary>
        /// Handles all menu-level input and overlay fades each frame. It runs the trial purchase
        /// and guest messages, the camera toggle during play, and the toggles for the help,
        /// ranking, games and options screens. If an overlay is open, it neutralises the first
        /// player's pad and skips the per-screen logic; otherwise it runs the menu, play, pause or
        /// results handling. The shared menu timer debounces presses and runs down only at the end.
        /// </summary>
        private void UpdateHUD()
        {
            // Fade steps scale with frame time, 2 per ms for menus and 9 per ms for the pause
            // panel, so at 16 ms they are 32 and 144.
            float cantidadFadingFondoMenus = 2 * dBase.GameTime.ElapsedGameTime.Milliseconds;
            float cantidadFadingFondoPause = 9 * dBase.GameTime.ElapsedGameTime.Milliseconds;

            // The purchase badge shows only in the menu of the trial game.
            if (EstamosEnTrialMode() && dBase.EstadosJuego == cEstadosJuego.menu)
            {                
                fondoPurchase.IncrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
            }
            else
            {
                fondoPurchase.DecrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
            }

            bool cancelarLosfadeResducidos = false;
            // Runs only while the guest-message timer is expired. X in the trial menu with no
            // overlay open arms a 1 s guest message. If the Guide is closed and the first player
            // is a signed-in gamer allowed to buy content, the marketplace opens instead and the
            // timer is cleared, so the message appears only when the purchase path was not taken.
            if (temporizadorEresUnGuest.GetZero())
            {
                bool key=false;
                if (EstamosEnTrialMode() && dBase.EstadosJuego == cEstadosJuego.menu && fondoOpciones.Fading <= 0 && fondoAyuda.Fading <= 0 && fondoRanking.Fading <= 0 && fondoResumen.Fading <= 0)
                {
                    if (dBase.GamepadState(true).Buttons.X == ButtonState.Pressed)
                    {
                        temporizadorEresUnGuest.ActualTime = 1;
                        key = true;
                    }
                }
                try
                {                    
                    if (EstamosEnTrialMode() 
                        && !Microsoft.Xna.Framework.GamerServices.Guide.IsVisible
                        )
                    {

                        if (key)
                        {
                            bool jugadorJuega = false;
                            int indiceJugadorJuega = -1;
                            // Looks for the signed-in gamer on the first player's pad; if there is
                            // none, the index stays at -1 and nothing opens.
                            for (int i = 0; i < Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers.Count; i++)
                            {
                                if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[i].PlayerIndex == dBase.PlayerIndexPrimerJugador)
                                {
                                    indiceJugadorJuega = i;
                                    jugadorJuega = true;
                                }
                            }
                            if (indiceJugadorJuega != -1)
                            {
                                if (jugadorJuega)
                                {
                                    if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers.Count > 0 && (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[indiceJugadorJuega].Privileges.AllowPurchaseContent))
                                    {
                                        Microsoft.Xna.Framework.GamerServices.Guide.ShowMarketplace(dBase.PlayerIndexPrimerJugador);
                                        cancelarLosfadeResducidos = true;
                                        dBase.gamepadStatePJ = dBase.gamepadNeutralState;
                                        temporizadorEresUnGuest.ActualTime = 0;
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Any exception in this path opens the sign-in screen with one pane and online
                    // profiles only.
                    Microsoft.Xna.Framework.GamerServices.Guide.ShowSignIn(1, true);
                }
            }
            //CAMBIO CAMARA
            if (dBase.EstadosJuego == cEstadosJuego.jugando)
            {
                // During play, releasing DPad left or right (pressed last frame, released now)
                // toggles the camera, so holding the button flips it only once.
                if (dBase.GamepadState(true).DPad.Left == ButtonState.Released &&
                   dBase.GamepadLastState(true).DPad.Left == ButtonState.Pressed)
                {
                    dBase.CameraEspecial = !dBase.CameraEspecial;
                }
                if (dBase.GamepadState(true).DPad.Right == ButtonState.Released &&
                   dBase.GamepadLastState(true).DPad.Right == ButtonState.Pressed)
                {
                    dBase.CameraEspecial = !dBase.CameraEspecial;
                }
            }

            if (dBase.EstadosJuego != cEstadosJuego.pausado && dBase.EstadosJuego != cEstadosJuego.menu)
            {                
                // All four overlays close while playing or on the results screen; they can be
                // toggled only from pause or the menu.
                ayudaActivada = false;
                highscoresActivados = false;
                nuestrosJuegosActivados = false;
                opcionesActivada = false;
            }
            else
            {
                // Y toggles help, only in pause. B toggles ranking, Back the games screen and
                // Start the options, each only when the other three are closed and the menu timer
                // is idle; each toggle arms the timer for 0.5 s. This runs before the menu
                // handling, which an open overlay skips, so Start pressed in the menu opens
                // options and starting a match goes through A.
                if (dBase.EstadosJuego == cEstadosJuego.pausado && highscoresActivados == false && nuestrosJuegosActivados == false && opcionesActivada == false)
                {
                    if (dBase.GamepadState(true).Buttons.Y == ButtonState.Pressed && temporizadorEntreAccionesDeMenus.GetZero())
                    {
                        temporizadorEntreAccionesDeMenus.ActualTime = 0.5f;
                        ayudaActivada = !ayudaActivada;
                        highscoresActivados = false;
                        nuestrosJuegosActivados = false;
                        opcionesActivada = false;
                    }
                }

                if (ayudaActivada == false && nuestrosJuegosActivados == false && opcionesActivada == false)
                {
                    if (dBase.GamepadState(true).Buttons.B == ButtonState.Pressed && temporizadorEntreAccionesDeMenus.GetZero())
                    {
                        temporizadorEntreAccionesDeMenus.ActualTime = 0.5f;
                        ayudaActivada = false;
                        highscoresActivados = !highscoresActivados;
                        nuestrosJuegosActivados = false;
                        opcionesActivada = false;
                    }
                }

                if (ayudaActivada == false && highscoresActivados == false && opcionesActivada == false)
                {
                    if (dBase.GamepadState(true).Buttons.Back == ButtonState.Pressed && temporizadorEntreAccionesDeMenus.GetZero())
                    {
                        temporizadorEntreAccionesDeMenus.ActualTime = 0.5f;
                        ayudaActivada = false;
                        highscoresActivados = false;
                        nuestrosJuegosActivados = !nuestrosJuegosActivados;
                        opcionesActivada = false;
                    }
                }

                if (ayudaActivada == false && highscoresActivados == false && nuestrosJuegosActivados == false)
                {
                    if (dBase.GamepadState(true).Buttons.Start == ButtonState.Pressed && temporizadorEntreAccionesDeMenus.GetZero())
                    {
                        temporizadorEntreAccionesDeMenus.ActualTime = 0.5f;
                        ayudaActivada = false;
                        highscoresActivados = false;
                        nuestrosJuegosActivados = false;
                        opcionesActivada = !opcionesActivada;
                    }
                }
            }

            // An open overlay fades in, blocks the first player's input for the rest of the frame
            // and disables the per-screen handling below.
            if (ayudaActivada)
            {
                fondoAyuda.IncrementarFading(cantidadFadingFondoMenus);
                cancelarLosfadeResducidos = true;
                dBase.gamepadStatePJ = dBase.gamepadNeutralState;
            }
            else
            {
                fondoAyuda.DecrementarFading(cantidadFadingFondoMenus);
            }

            if (opcionesActivada)
            {
                fondoOpciones.IncrementarFading(cantidadFadingFondoMenus);
                // Options become editable only once the panel is fully shown.
                if (fondoOpciones.Fading >=1)
                {
                    ActualizarCambioDeOpciones();
                }
                //EDITAR OPCIONES
                cancelarLosfadeResducidos = true;
                dBase.gamepadStatePJ = dBase.gamepadNeutralState;
            }
            else
            {
                fondoOpciones.DecrementarFading(cantidadFadingFondoMenus);
            }

            if (highscoresActivados)
            {
                // Ranking pages move with a horizontal stick or the DPad and wrap within 1..3.
                // From 3, right gives 4, which wraps to 1; from 1, left gives 0, which wraps to 3.
                if (temporizadorEntreAccionesDeMenus.GetZero())
                {
                    if (dBase.GamepadState(true).ThumbSticks.Left.X > 0 ||
                        dBase.GamepadState(true).ThumbSticks.Right.X > 0 ||
                        dBase.GamepadState(true).DPad.Right == ButtonState.Pressed) 
                    {
                        dBase.SonidoCambioSeleccion.RestartAndPlay();
                        temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                        indicePaginaEstadisticasEnBaseAModoDeJuego++;
                    }
                    else if (dBase.GamepadState(true).ThumbSticks.Left.X < 0 ||
                             dBase.GamepadState(true).ThumbSticks.Right.X < 0 ||
                             dBase.GamepadState(true).DPad.Left == ButtonState.Pressed)
                    {
                        dBase.SonidoCambioSeleccion.RestartAndPlay();
                        temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                        indicePaginaEstadisticasEnBaseAModoDeJuego--;
                    }

                    if (indicePaginaEstadisticasEnBaseAModoDeJuego > AvatarPunch.NUM_MODOSDEJUEGO - 2)
                    {
                        indicePaginaEstadisticasEnBaseAModoDeJuego = 1;
                    }
                    if (indicePaginaEstadisticasEnBaseAModoDeJuego < 1)
                    {
                        indicePaginaEstadisticasEnBaseAModoDeJuego = AvatarPunch.NUM_MODOSDEJUEGO - 2;
                    }
                }
                dBase.gamepadStatePJ = dBase.gamepadNeutralState;
                cancelarLosfadeResducidos = true;
                //EDITAR RANKING
                fondoRanking.IncrementarFading(cantidadFadingFondoMenus);
            }
            else
            {
                fondoRanking.DecrementarFading(cantidadFadingFondoMenus);
            }

            if (nuestrosJuegosActivados)
            {
                //EDITAR NUESTROS JUEGOS
                fondoNuestrosJuegos.IncrementarFading(cantidadFadingFondoMenus);
                cancelarLosfadeResducidos = true;
                dBase.gamepadStatePJ = dBase.gamepadNeutralState;
            }
            else
            {
                fondoNuestrosJuegos.DecrementarFading(cantidadFadingFondoMenus);
            }
            
            //EDITAR RESTO DE ASSETS
            if (cancelarLosfadeResducidos == false)
            {
                // Per-screen handling, skipped while any overlay is open.
                switch (dBase.EstadosJuego)
                {
                    case cEstadosJuego.menu:
                        fondoDificultad.IncrementarFading(cantidadFadingFondoMenus);
                        fondoPause.DecrementarFading(cantidadFadingFondoPause);
                        fondoResumen.DecrementarFading(cantidadFadingFondoMenus);
                        fondoMenu.IncrementarFading(cantidadFadingFondoMenus);
                        // While the menu panel is fully shown, both avatars are held at their
                        // start positions every frame and menu input is read.
                        if (fondoMenu.Fading >= fondoMenu.MaxFading)
                        {
                            dBase.AvatarPrimerJugador.ResetAvatarPosition();
                            dBase.AvatarSegundoJugador.ResetAvatarPosition();
                            if (temporizadorEntreAccionesDeMenus.GetZero())
                            {
                                cTipoPartida actualTipoPartida = dBase.TipoPartida;
                                // Up selects the previous mode and down the next, wrapping between
                                // FreeStyle and Exit, and any change restarts the row bobbing.
                                // Shoulders or DPad left/right step the difficulty with wrap at
                                // both ends. The triggers step the scenario, which always resolves
                                // to ring, and reload it. Each accepted input plays the selection
                                // sound and arms the debounce.
                                if ((dBase.GamepadState(true).ThumbSticks.Left.Y > 0 ||
                                     dBase.GamepadState(true).ThumbSticks.Right.Y > 0 ||
                                     dBase.GamepadState(true).DPad.Up == ButtonState.Pressed))
                                {
                                    dBase.SonidoCambioSeleccion.RestartAndPlay();
                                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                                    dBase.TipoPartida--;
                                }
                                else if ((dBase.GamepadState(true).ThumbSticks.Left.Y < 0 ||
                                          dBase.GamepadState(true).ThumbSticks.Right.Y < 0 ||
                                          dBase.GamepadState(true).DPad.Down == ButtonState.Pressed))
                                {
                                    dBase.SonidoCambioSeleccion.RestartAndPlay();
                                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                                    dBase.TipoPartida++;
                                }

                                if (dBase.TipoPartida > cTipoPartida.Exit)
                                {
                                    dBase.TipoPartida = cTipoPartida.FreeStyle;
                                }

                                if (dBase.TipoPartida < cTipoPartida.FreeStyle)
                                {
                                    dBase.TipoPartida = cTipoPartida.Exit;
                                }

                                if (dBase.TipoPartida != actualTipoPartida)
                                {
                                    splineMovimientoListaFondoOpcion.Restart();
                                }


                                if (dBase.GamepadState(true).Buttons.RightShoulder == ButtonState.Pressed
                                    || dBase.GamepadState(true).DPad.Right == ButtonState.Pressed)
                                {
                                    dBase.SonidoCambioSeleccion.RestartAndPlay();
                                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                                    dBase.Dificultad++;
                                }
                                else if (dBase.GamepadState(true).Buttons.LeftShoulder == ButtonState.Pressed
                                         || dBase.GamepadState(true).DPad.Left == ButtonState.Pressed)
                                {
                                    dBase.SonidoCambioSeleccion.RestartAndPlay();
                                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                                    dBase.Dificultad--;
                                }
                                if (dBase.Dificultad > cDificultad.locura)
                                {
                                    dBase.Dificultad = cDificultad.muyFacil;
                                }

                                if (dBase.Dificultad < cDificultad.muyFacil)
                                {
                                    dBase.Dificultad = cDificultad.locura;
                                }

                                // The difficulty image is indexed by (int)Dificultad across the
                                // five loaded textures.
                                fondoDificultad.Texture = listaTexturasDificultad[(int)dBase.Dificultad];

                                if (dBase.GamepadState(true).Triggers.Right > 0)
                                {
                                    dBase.SonidoCambioSeleccion.RestartAndPlay();
                                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                                    IncrementarIndiceEscenario();
                                    LoadActualEscenario();
                                }
                                else if (dBase.GamepadState(true).Triggers.Left > 0)
                                {
                                    dBase.SonidoCambioSeleccion.RestartAndPlay();
                                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                                    DecrementarIndiceEscenario();
                                    LoadActualEscenario();
                                }

                            }

                            // Checked again because a selection change above may have just armed
                            // the timer, which keeps a confirm out of the same frame.
                            if (temporizadorEntreAccionesDeMenus.GetZero())
                            {
                               
                                // Start or A confirms. In trial mode only FreeStyle, TenMinutes
                                // and Exit may start, and any other mode shows the locked message
                                // for 1 s. Otherwise the mode is activated and play begins; for
                                // Exit, ActivarPartidaActual ends the game.
                                if (dBase.GamepadState(true).Buttons.Start == ButtonState.Pressed 
                                            || dBase.GamepadState(true).Buttons.A == ButtonState.Pressed)
                                {
                                    temporizadorEspera.ActualTime = 1;
                                    dBase.gamepadStatePJ = dBase.gamepadNeutralState;
                                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;                                    

                                    if (EstamosEnTrialMode() && dBase.TipoPartida != cTipoPartida.FreeStyle && dBase.TipoPartida != cTipoPartida.TenMinutes && dBase.TipoPartida != cTipoPartida.Exit)
                                    {
                                        temporizadorActivarMensajeLockedInTrial.ActualTime = 1;
                                    }
                                    else
                                    {
                                        ActivarPartidaActual();
                                        dBase.EstadosJuego = cEstadosJuego.jugando;
                                    }
                                }
                            }
                        }
                        break;
                    case cEstadosJuego.jugando:                        
                        fondoDificultad.DecrementarFading(cantidadFadingFondoMenus);
                        fondoPause.DecrementarFading(cantidadFadingFondoPause);
                        fondoResumen.DecrementarFading(cantidadFadingFondoMenus);
                        fondoMenu.DecrementarFading(cantidadFadingFondoMenus);

                            // Opening the Guide pauses the match, just as Start does.
                            if (Microsoft.Xna.Framework.GamerServices.Guide.IsVisible
                                || (temporizadorEntreAccionesDeMenus.GetZero() && dBase.GamepadState(true).Buttons.Start == ButtonState.Pressed))
                            {
                                temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                                dBase.EstadosJuego = cEstadosJuego.pausado;
                            }
                        // Mode rules run on every playing frame, after the pause check.
                        GestionarPartidas();
                        break;
                    case cEstadosJuego.pausado:
                        // Both avatars are blocked on every paused frame.
                        dBase.AvatarPrimerJugador.BloquearPorPausa();
                        dBase.AvatarSegundoJugador.BloquearPorPausa();
                        fondoDificultad.DecrementarFading(cantidadFadingFondoMenus);
                        fondoPause.IncrementarFading(cantidadFadingFondoPause);
                        fondoResumen.DecrementarFading(cantidadFadingFondoMenus);
                        fondoMenu.DecrementarFading(cantidadFadingFondoMenus);

                        if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                        {
                            if (temporizadorEntreAccionesDeMenus.GetZero())
                            {                            
                                if (dBase.GamepadState(true).Buttons.A== ButtonState.Pressed)
                                {
                                    VolverAlJuego();
                                }
                                
                            }
                            // Checked again because VolverAlJuego may have just armed the timer
                            // and left pause, which keeps A and X from both acting in one frame.
                            if (temporizadorEntreAccionesDeMenus.GetZero())
                            {
                                if (dBase.EstadosJuego == cEstadosJuego.pausado)
                                {
                                    if (dBase.GamepadState(true).Buttons.X== ButtonState.Pressed)
                                    {
                                        // Quitting from pause goes through the results screen
                                        // unless the mode is FreeStyle or TwoPlayers.
                                        IrAMenu(true, ((dBase.TipoPartida != cTipoPartida.FreeStyle) && (dBase.TipoPartida != cTipoPartida.TwoPlayers)), false);
                                    }
                                }
                            }                            
                        }
                        break;
                    case cEstadosJuego.resumen:
                        fondoDificultad.DecrementarFading(cantidadFadingFondoMenus);
                        fondoPause.DecrementarFading(cantidadFadingFondoPause);
                        fondoResumen.IncrementarFading(cantidadFadingFondoMenus);
                        fondoMenu.DecrementarFading(cantidadFadingFondoMenus);
                       
                            // A on the results screen returns to the menu with a 1 s wait and
                            // neutral input.
                            if (temporizadorEntreAccionesDeMenus.GetZero())
                            {
                                if (dBase.GamepadState(true).Buttons.A == ButtonState.Pressed)
                                {
                                    temporizadorEspera.ActualTime = 1;
                                    dBase.gamepadStatePJ = dBase.gamepadNeutralState;
                                    temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
                                    dBase.EstadosJuego = cEstadosJuego.menu;
                                }
                            }
                        
                        break;
                    default:
                        break;
                }
            }

            if (EstamosEnTrialMode())
            {
                // The locked and guest messages stay up while their timers run. Outside trial mode
                // both are simply faded out.
                if (!temporizadorActivarMensajeLockedInTrial.GetZero())
                {
                    fondoLockedInDemo.IncrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                }
                else
                {
                    fondoLockedInDemo.DecrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                }
                temporizadorActivarMensajeLockedInTrial.Update(dBase.GameTime);


                if (!temporizadorEresUnGuest.GetZero())
                {
                    fondoEresUnGuest.IncrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                }
                else
                {
                    fondoEresUnGuest.DecrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                }
                temporizadorEresUnGuest.Update(dBase.GameTime);

            }
            else
            {
                fondoLockedInDemo.DecrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                fondoEresUnGuest.DecrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
            }
            // The shared menu timer runs down once per frame, after every check above has used it.
            temporizadorEntreAccionesDeMenus.Update(dBase.GameTime);
        }

        /// <summary>
        /// Edits the highlighted option while the options panel is fully shown. A vertical push
        /// moves the row, wrapping over 0..5 so up from 0 gives 5. Camera and invert-axes toggle on
        /// any horizontal push, and the scheme rows step left or right, each with a 0.25 s
        /// debounce. Volumes change continuously by 0.001 per ms with no debounce: 16 ms moves
        /// 0.016, 1.6 points on the 0..100 text.
        /// </summary>
        private void ActualizarCambioDeOpciones()
        {
            if (temporizadorEntreCambioDeOpciones.GetZero())
            {
                if (dBase.GamepadState(true).ThumbSticks.Left.Y < 0)
                {
                    indiceOpcionEnAyuda++;
                    temporizadorEntreCambioDeOpciones.ActualTime = 0.25f;
                }
                if (dBase.GamepadState(true).ThumbSticks.Left.Y > 0)
                {
                    indiceOpcionEnAyuda--;
                    temporizadorEntreCambioDeOpciones.ActualTime = 0.25f;
                }
                if (indiceOpcionEnAyuda < 0)
                {
                    indiceOpcionEnAyuda = 5;
                }
                if (indiceOpcionEnAyuda >= 6)
                {
                    indiceOpcionEnAyuda = 0;
                }

                switch (indiceOpcionEnAyuda)
                {
                    case 0:
                        if (dBase.GamepadState(true).ThumbSticks.Left.X != 0)
                        {
                            dBase.CameraEspecial = !dBase.CameraEspecial;
                            temporizadorEntreCambioDeOpciones.ActualTime = 0.25f;
                        }
                        break;
                    case 1:
                        if (dBase.GamepadState(true).ThumbSticks.Left.X != 0)
                        {
                            dBase.EjesInvertidos = !dBase.EjesInvertidos;
                            temporizadorEntreCambioDeOpciones.ActualTime = 0.25f;
                        }
                        break;
                    case 2:
                        if (dBase.GamepadState(true).ThumbSticks.Left.X < 0)
                        {                            
                            dBase.SoundManager.VolumenFx -= 0.001f * dBase.GameTime.ElapsedGameTime.Milliseconds;                            
                        }
                        else if (dBase.GamepadState(true).ThumbSticks.Left.X > 0)
                        { 
                             dBase.SoundManager.VolumenFx += 0.001f * dBase.GameTime.ElapsedGameTime.Milliseconds;
                        }
                        break;
                    case 3:
                        if (dBase.GamepadState(true).ThumbSticks.Left.X < 0)
                        {                            
                            dBase.SoundManager.VolumenMusica -= 0.001f * dBase.GameTime.ElapsedGameTime.Milliseconds;                            
                        }
                        else if (dBase.GamepadState(true).ThumbSticks.Left.X > 0)
                        {                            
                            dBase.SoundManager.VolumenMusica += 0.001f * dBase.GameTime.ElapsedGameTime.Milliseconds;
                        }
                        break;
                    case 4:
                        if (dBase.GamepadState(true).ThumbSticks.Left.X < 0)
                        {
                            dBase.AvatarPrimerJugador.CambiarEsquemaControl(true);
                            temporizadorEntreCambioDeOpciones.ActualTime = 0.25f;
                        }
                        else if (dBase.GamepadState(true).ThumbSticks.Left.X > 0)
                        {
                            dBase.AvatarPrimerJugador.CambiarEsquemaControl(false);
                            temporizadorEntreCambioDeOpciones.ActualTime = 0.25f;
                        }                        
                        break;
                    case 5:
                        if (dBase.GamepadState(true).ThumbSticks.Left.X < 0)
                        {
                            dBase.AvatarSegundoJugador.CambiarEsquemaControl(true);
                            temporizadorEntreCambioDeOpciones.ActualTime = 0.25f;
                        }
                        else if (dBase.GamepadState(true).ThumbSticks.Left.X > 0)
                        {
                            dBase.AvatarSegundoJugador.CambiarEsquemaControl(false);
                            temporizadorEntreCambioDeOpciones.ActualTime = 0.25f;
                        }                        
                        break;                    
                    default:
                        break;
                }
            }

            temporizadorEntreCambioDeOpciones.Update(dBase.GameTime);
        }

        /// <summary>
        /// Resumes play from pause with a 1 s wait, neutral input now and for 0.5 s afterwards, and
        /// a fresh debounce, then switches to playing.
        /// </summary>
        public void VolverAlJuego()
        {
            temporizadorEspera.ActualTime = 1;            
            dBase.gamepadStatePJ = dBase.gamepadNeutralState;
            temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
            temporizadorGamepadNeutroForzado.ActualTime = 0.5f;
            dBase.EstadosJuego = cEstadosJuego.jugando;
        }

        /// <summary>
        /// Ends the current match. It debounces, forces neutral input for 0.5 s, lets the first
        /// avatar record its high score and build the results text, and saves. Then it shows the
        /// results screen or the menu and resets the match, passing vengoDeMenu as false.
        /// </summary>
        public void IrAMenu(bool total, bool pasandoPorResumen, bool forzarFondoNoRonda)//en el caso de que vayas hacia atras en el menu de la primera partida, debes volver al menu donde terminaste la partida
        {            
            temporizadorEntreAccionesDeMenus.ActualTime = tiempoEntreAccionesDeMenus;
            dBase.gamepadStatePJ = dBase.gamepadNeutralState;
            temporizadorGamepadNeutroForzado.ActualTime = 0.5f;
            dBase.AvatarPrimerJugador.GuardarHighscoreYCalcularStringResumen();

            SaveHighscores();

            if (pasandoPorResumen)
            {                
                dBase.EstadosJuego = cEstadosJuego.resumen;
            }
            else
            {                
                dBase.EstadosJuego = cEstadosJuego.menu;
            }
            ResetearPartidas(total, forzarFondoNoRonda,false);
        }       

        /// <summary>
        /// Outside trial the index steps forward and wraps above 5 to 0, but every path ends with
        /// escenarioActualActivado set to ring.
        /// </summary>
        private void IncrementarIndiceEscenario()
        {
            if (EstamosEnTrialMode())
            {
                escenarioActualActivado = cNombresEscenarios.ring;
            }
            else
            {
                int indiceEscenario = (int)escenarioActualActivado;
                indiceEscenario++;
                if (indiceEscenario > 5)
                {
                    indiceEscenario = 0;
                }
                escenarioActualActivado = (cNombresEscenarios)indiceEscenario;
            }
            //ENFORZAR A QUE DE MOMENTO SOLO HAYA UN RING
            escenarioActualActivado = cNombresEscenarios.ring;
        }

        /// <summary>
        /// Outside trial the index steps back and wraps below 0 to 5; every path then ends with
        /// escenarioActualActivado set to ring.
        /// </summary>
        private void DecrementarIndiceEscenario()
        {
            if (EstamosEnTrialMode())
            {
                escenarioActualActivado = cNombresEscenarios.ring;
            }
            else
            {
                int indiceEscenario = (int)escenarioActualActivado;
                indiceEscenario--;
                if (indiceEscenario < 0)
                {
                    indiceEscenario = 5;
                }
                escenarioActualActivado = (cNombresEscenarios)indiceEscenario;
            }

            //ENFORZAR A QUE DE MOMENTO SOLO HAYA UN RING
            escenarioActualActivado = cNombresEscenarios.ring;
        }

        /// <summary>
        /// Reads the platform's trial flag from Guide; many places call it every frame.
        /// </summary>
        private bool EstamosEnTrialMode()
        {
            return Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode;
            
        }        

        #region Read/Write

        /// <summary>
        /// Reads the layout that WriteSaves produces: 25 Int32 scores in mode-major order, an Int32
        /// flag where 0 means axes not inverted, then FX and music volume as percentages. Volumes
        /// are divided by 100 and clamped to 0..1, so 75 becomes 0.75 and 130 becomes 1. The field
        /// order must match WriteSaves exactly.
        /// </summary>
        private void ReadSaves(BinaryReader reader)
        {          
            for (int i = 0; i < NUM_MODOSDEJUEGO; i++)
            {                
                for (int j = 0; j < NUM_DIFICULTADES; j++)
                {
                    highScoreGlobal[i, j] = reader.ReadInt32();
                }
            }

            if (reader.ReadInt32() == 0)
            {
                dBase.EjesInvertidos = false;
            }
            else
            {
                dBase.EjesInvertidos = true;
            }

            dBase.SoundManager.VolumenFxCargadaDeDisco = reader.ReadInt32() / 100f;
            dBase.SoundManager.VolumenMusicaCargadaDeDisco = reader.ReadInt32() / 100f;
            if (dBase.SoundManager.VolumenFxCargadaDeDisco <= 0)
            {
                dBase.SoundManager.VolumenFxCargadaDeDisco = 0;
            }
            if (dBase.SoundManager.VolumenFxCargadaDeDisco >= 1)
            {
                dBase.SoundManager.VolumenFxCargadaDeDisco = 1;
            }
            if (dBase.SoundManager.VolumenMusicaCargadaDeDisco <= 0)
            {
                dBase.SoundManager.VolumenMusicaCargadaDeDisco = 0;
            }
            if (dBase.SoundManager.VolumenMusicaCargadaDeDisco >= 1)
            {
                dBase.SoundManager.VolumenMusicaCargadaDeDisco= 1;
            }

        }

        /// <summary>
        /// Raises the local and global best for the current mode and difficulty when v is at least
        /// the stored value; a tie rewrites the same number.
        /// </summary>
        public void GuardarNuevoHighscore(int v)
        {
            if (v >= highScoreLocal[(int)dBase.TipoPartida, (int)dBase.Dificultad])
            {
                highScoreLocal[(int)dBase.TipoPartida, (int)dBase.Dificultad] = v;
            }

            if (v >= highScoreGlobal[(int)dBase.TipoPartida, (int)dBase.Dificultad])
            {
                highScoreGlobal[(int)dBase.TipoPartida, (int)dBase.Dificultad] = v;
            }
        }

        /// <summary>
        /// Writes the layout ReadSaves expects: 25 scores (five per mode), the invert flag as 1 or
        /// 0, and each volume times 100 truncated to an int. For example, 0.756 is stored as 75 and
        /// reads back as 0.75.
        /// </summary>
        private void WriteSaves(BinaryWriter writer)
        {
            for (int i = 0; i < NUM_MODOSDEJUEGO; i++)
            {
                for (int j = 0; j < NUM_DIFICULTADES; j++)
                {
                    writer.Write(highScoreGlobal[i, j]);
                }
            }
            if (dBase.EjesInvertidos)
            {
                writer.Write(1);
            }
            else
            {
                writer.Write(0);
            }
            writer.Write((int)(100*dBase.SoundManager.VolumenFx));
            writer.Write((int)(100 * dBase.SoundManager.VolumenMusica));
        }
        
        #endregion

        public void BloquearActualizandoSaveDeviceMientrasNoEsteReady(bool tenerEnCuentaBusy)
        {
            // Busy-waits on the game thread, pumping the save device by hand, until the device is
            // ready or a cancel or disconnect has turned saves off.
            while (!dBase.NoSaves && (!dBase.PlayerSaveDevice.IsReady || (tenerEnCuentaBusy && dBase.PlayerSaveDevice.IsBusy)))
            {
                // With tenerEnCuentaBusy false, a device that is ready but busy also ends the
                // wait.
                dBase.PlayerSaveDevice.Update(dBase.GameTime);
            }
        }        

        /// <summary>
        /// Creates the PlayerSaveDevice only once, for the first player's pad, and only when that
        /// player is signed in and saves are on. It sets the storage UI languages, adds the device
        /// to the game's components and subscribes the handlers that update SaveDeviceSelected and
        /// NoSaves. Any exception turns saving off.
        /// </summary>
        private void LoadPlayerSaveDevice()
        {
            if (dBase.ActualPlayerIsSigned && (dBase.NoSaves==false))
            {
                try
                {
                    if (dBase.PlayerSaveDevice == null)
                    {
                        EasyStorageSettings.SetSupportedLanguages(
                                Language.English,
                                Language.Spanish,
                                Language.French,
                                Language.German,
                                Language.Italian,
                                Language.Japanese
                            );

                        dBase.PlayerSaveDevice = new PlayerSaveDevice(dBase.PlayerIndexPrimerJugador);
                        dBase.game.Components.Add(dBase.PlayerSaveDevice);

                        dBase.PlayerSaveDevice.DeviceSelectorCanceled += new EventHandler<SaveDeviceEventArgs>(saveDevice_Canceled);
                        dBase.PlayerSaveDevice.DeviceDisconnected += new EventHandler<SaveDeviceEventArgs>(saveDevice_Disconnected);
                        dBase.PlayerSaveDevice.SaveCompleted += new SaveCompletedEventHandler(saveDevice_SaveCompleted);
                        dBase.PlayerSaveDevice.DeviceSelected += new EventHandler<EventArgs>(saveDevice_Selected);
                    }
                }
                catch
                {
                    dBase.NoSaves = true;
                }
            }
        }

        public void saveDevice_SaveCompleted(object sender, FileActionCompletedEventArgs args)
        {
        }
        /// <summary>
        /// Selecting a device turns saving back on and lets the cargarHighscores boot state
        /// continue.
        /// </summary>
        public void saveDevice_Selected(object sender, EventArgs args)
        {
            dBase.SaveDeviceSelected = true;            
            dBase.NoSaves = false;
        }

        /// <summary>
        /// Cancelling the selector turns saving off; SaveHighscores and CargarHighscores then
        /// return without touching storage.
        /// </summary>
        public void saveDevice_Canceled(object sender, EventArgs args)
        {
            dBase.NoSaves = true;
        }

        /// <summary>
        /// Losing the device turns saving off just like a cancel.
        /// </summary>
        public void saveDevice_Disconnected(object sender, EventArgs args)
        {
            dBase.NoSaves = true;
        }
       
        /// <summary>
        /// Prompts the first player to choose a storage device, or turns saving off when nobody is
        /// signed in. The result arrives later through the device events, which the
        /// cargarHighscores boot state waits for.
        /// </summary>
        private void CargarSaveDevice()
        {
            try
            {
                if (dBase.ActualPlayerIsSigned && (dBase.NoSaves == false))
                {
                    LoadPlayerSaveDevice();

                    if (dBase.PlayerSaveDevice != null)
                    {
                        dBase.PlayerSaveDevice.PromptForDevice();
                    }
                }
                else
                {
                    dBase.NoSaves = true;
                }
            }
            catch
            {
                dBase.NoSaves = true;
            }
        }

        /// <summary>
        /// Blocks until the device is ready and not busy. If the save file is missing, it first
        /// writes one from the current in-memory values, then loads it into highScoreGlobal and the
        /// options. Any failure turns saving off. During boot this runs every frame until the
        /// avatar renderer is ready.
        /// </summary>
        private void CargarHighscores()
        {
            try
            {
                if (dBase.ActualPlayerIsSigned && (dBase.NoSaves == false) && dBase.PlayerSaveDevice != null)
                {
                    BloquearActualizandoSaveDeviceMientrasNoEsteReady(true);

                    if (dBase.PlayerSaveDevice.IsReady)
                    {
                        if (!dBase.PlayerSaveDevice.FileExists(dBase.FilesContainer, dBase.SaveGameFileName))
                        {
                            dBase.PlayerSaveDevice.Save(dBase.FilesContainer, dBase.SaveGameFileName, (stream) =>
                            {
                                BinaryWriter writer = new BinaryWriter(stream);
                                WriteSaves(writer);
                            });
                        }
                        dBase.PlayerSaveDevice.Load(dBase.FilesContainer, dBase.SaveGameFileName, (stream) =>
                        {
                            BinaryReader reader = new BinaryReader(stream);
                            ReadSaves(reader);
                        });
                    }
                }
            }
            catch
            {
                dBase.NoSaves=true;
            }
        }

        /// <summary>
        /// Writes the current options and global scores after blocking until the device is ready
        /// and not busy. It is skipped without a signed-in player or with saving off, and an
        /// exception turns saving off.
        /// </summary>
        public void SaveHighscores()
        {
           if (dBase.ActualPlayerIsSigned && (dBase.NoSaves == false))
           {
               try
               {
                   if (dBase.PlayerSaveDevice != null)
                   {
                       BloquearActualizandoSaveDeviceMientrasNoEsteReady(true);
                       
                       if (dBase.PlayerSaveDevice.IsReady)
                       {
                           dBase.PlayerSaveDevice.Save(dBase.FilesContainer, dBase.SaveGameFileName, (stream) =>
                            {
                                BinaryWriter writer = new BinaryWriter(stream);
                                WriteSaves(writer);
                            });
                       }
                   }
               }
               catch
               {
                   dBase.NoSaves=true;
               }
           }
        }

        /// <summary>
        /// Places the video and grid surfaces at (-18, 0.4, 0) and activates, at (-13, 0.4, 0),
        /// only the scenario entities whose index equals escenarioActualActivado. With ring as 0,
        /// that is the first name in ListaNombresEscenarios.
        /// </summary>
        private void LoadActualEscenario()
        {
            for (int i = 0; i < listaEntidadesVideosEscenario.Count; i++)
            {                
                listaEntidadesVideosEscenario[i].Position = new Vector3(-18f, 0.4f, 0);
                listaEntidadesCuadriculasEscenario[i].Position = new Vector3(-18f, 0.4f, 0);
            }
            for (int i = 0; i < listaEscenariosPrin.Count; i++)
            {
                listaEscenariosSec[i].SetActive(i == (int)escenarioActualActivado, new Vector3(-13f, 0.4f, 0));
                listaEscenariosPrin[i].SetActive(i == (int)escenarioActualActivado, new Vector3(-13f, 0.4f, 0)); 
            }
        }       

        /// <summary>
        /// Creates dBase and what the boot frames need: both fighters, linked as each other's
        /// opponent with the first as drawing camera, the intro and menu avatars, the shadow plane,
        /// render targets, text writers, three Gaussian blurs with their target pairs, and the
        /// super-punch frames. Scene, HUD and crowd come later through LoadAssets.
        /// </summary>
        protected override void LoadContent()
        {
            dBase = new cBase(this, this);

            dBase.AvatarPrimerJugador = new cAvatar(dBase, dBase.scene, dBase.SoundManager, listaParticulasQueSeDibujanSiempre, true);
            dBase.AvatarSegundoJugador = new cAvatar(dBase, dBase.scene, dBase.SoundManager, listaParticulasQueSeDibujanSiempre, false);

            dBase.ActualDrawingCamera = dBase.AvatarPrimerJugador;

            dBase.AvatarPrimerJugador.AvatarContrario = dBase.AvatarSegundoJugador;
            dBase.AvatarSegundoJugador.AvatarContrario = dBase.AvatarPrimerJugador;

            dBase.AvatarIntroduccionManual = new cAvatarIntrodduccionManual(dBase);
            dBase.AvatarMenu = new cAvatarMenu(dBase);

            plane = new Plane(Vector3.Up, 0.25f);
            // escenaRenderTarget is a fixed 1024x1024 and shadowRenderTarget 256x256; the others
            // follow the back buffer's size and multisample count.
            escenaRenderTarget = new RenderTarget2D(GraphicsDevice, 1024, 1024, false, SurfaceFormat.Color, GraphicsDevice.PresentationParameters.DepthStencilFormat);
            escena2RenderTarget = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, false, SurfaceFormat.Color, GraphicsDevice.PresentationParameters.DepthStencilFormat, GraphicsDevice.PresentationParameters.MultiSampleCount, GraphicsDevice.PresentationParameters.RenderTargetUsage);
            shadowRenderTarget = new RenderTarget2D(GraphicsDevice, 256, 256, false, SurfaceFormat.Color, GraphicsDevice.PresentationParameters.DepthStencilFormat);
            AvatarSegundoJugadorRenderTarget = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, false, SurfaceFormat.Color, GraphicsDevice.PresentationParameters.DepthStencilFormat, GraphicsDevice.PresentationParameters.MultiSampleCount, GraphicsDevice.PresentationParameters.RenderTargetUsage);
            avatarPrincipalRenderTarget = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, false, SurfaceFormat.Color, GraphicsDevice.PresentationParameters.DepthStencilFormat, GraphicsDevice.PresentationParameters.MultiSampleCount, GraphicsDevice.PresentationParameters.RenderTargetUsage);

            fondoParaDibujarTodosLosRTT = new cObject2D(dBase, "invisible", new Vector2(512, 384 - 768), new Vector2(1024, 768));
            fondoParaDibujarTodosLosRTT.Fading = 1;

            dBase.spriteBatch = new SpriteBatch(graphics.GraphicsDevice);          

            manejadorDeTextoResumen = new cTextWriter(dBase);            
            manejadorDeTextoResumen.Position2D = new Vector2(200 + 250, -220);
            
            manejadorDeTextoResumen.Size = 31;
            manejadorDeTextoResumen.Fading = 0;

            manejadorDeTextoHighscores = new cTextWriter(dBase);
            manejadorDeTextoHighscores.Position2D = new Vector2(200 + 250, -220);
            manejadorDeTextoHighscores.Fading = 0;
            manejadorDeTextoHighscores.Size = 27;

            dBase.ManejadorDeTextoDebug = new cTextWriter(dBase);
            dBase.ManejadorDeTextoDebug.Position2D = new Vector2(220, -170);
            dBase.ManejadorDeTextoDebug.Size = 13;

            dBase.ManejadorDeTextoSegundoPlayer = new cTextWriter(dBase);
            dBase.ManejadorDeTextoSegundoPlayer.Position2D = new Vector2(1024-424, -70);
            dBase.ManejadorDeTextoSegundoPlayer.Size = 15;

            // Initial pad snapshots, so the first frames have a valid state to read.
            dBase.gamepadStatePJ = GamePad.GetState(dBase.PlayerIndexPrimerJugador);
            dBase.gamepadStateSJ = GamePad.GetState(dBase.PlayerIndexSegundoJugador);
               
            // Each blur gets its kernel from the radius and amount in dBase; its sample offsets
            // are computed below from the back-buffer size.
            dBase.gaussianBlurNormal = new GaussianBlur(this);
            dBase.gaussianBlurNormal.ComputeKernel(dBase.BLUR_RADIUS_NORMAL, dBase.BLUR_AMOUNT_NORMAL);
            dBase.renderTarget1Normal = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);
            dBase.renderTarget2Normal = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);

            dBase.gaussianBlurShadows = new GaussianBlur(this);
            dBase.gaussianBlurShadows.ComputeKernel(dBase.BLUR_RADIUS_SHADOWS, dBase.BLUR_AMOUNT_SHADOWS);
            dBase.renderTarget1Shadows = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);
            dBase.renderTarget2Shadows= new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);

            dBase.gaussianBlurMenu = new GaussianBlur(this);
            dBase.gaussianBlurMenu.ComputeKernel(dBase.BLUR_RADIUS_MENU, dBase.BLUR_AMOUNT_MENU);
            dBase.renderTarget1Menu = new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);
            dBase.renderTarget2Menu= new RenderTarget2D(GraphicsDevice, GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight, false, GraphicsDevice.PresentationParameters.BackBufferFormat, DepthFormat.None);

            dBase.gaussianBlurNormal.ComputeOffsets(GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight);
            dBase.gaussianBlurShadows.ComputeOffsets(GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight);
            dBase.gaussianBlurMenu.ComputeOffsets(GraphicsDevice.PresentationParameters.BackBufferWidth, GraphicsDevice.PresentationParameters.BackBufferHeight);

            // Loads frames 1..9, matching the wrap at 9 in DrawAssets.
            for (int i = 0; i < 9; i++)
            {
                listaTexturasFondoSuperHostia.Add(dBase.game.Content.Load<Texture2D>("Texturas/fondoSuperHostia_" + (i + 1).ToString()));
            }
            fondoSuperHostia = new cObject2D(dBase, "fondoSuperHostia_1", new Vector2(512, 384 - 768), new Vector2(1024, 768));
            // Starts red and invisible; DrawAssets sets its tint and fade each frame while a fight
            // is drawn.
            fondoSuperHostia.DiffuseColor = Color.Red.ToVector3();
            fondoSuperHostia.Fading = 0;

            base.LoadContent();
        }


        /// <summary>
        /// First loading stage. It creates one scene video with its display and grid entities, both
        /// unlit, the grid alpha-tested without culling. It loads ring textures only when texture
        /// changes are enabled, and six of them cover the six cTipoPartida values, with the first
        /// reused. It then adds a main and secondary entity per scenario name and places the active
        /// scenario.
        /// </summary>
        private void LoadScene()
        {
            for (int i = 0; i < 1; i++)//videos
            {
                listaVideosEscenario.Add(new cVideo(dBase, "videoEscenario" + (i + 1).ToString(), 100, 30, 100));
                listaVideosEscenario[i].Play();
                listaVideosEscenario[i].Update();
                listaEntidadesVideosEscenario.Add(new Entity(dBase, null, "fondoVideo" + (i + 1).ToString(), cTipoRender.normal, "NO_TEXTURA"));
                listaEntidadesVideosEscenario[i].LightEnabled = false;
                listaEntidadesCuadriculasEscenario.Add(new Entity(dBase, null, "fondoVideoCuadricula" + (i + 1).ToString(), cTipoRender.alphaTestNoCulled, "NO_TEXTURA"));
                listaEntidadesCuadriculasEscenario[i].LightEnabled = false;
                listaEntidadesCuadriculasEscenario[i].texture = Content.Load<Texture2D>("Texturas/cuadradricula");
            }
            if (cambioDeTexturaRingPermitido)//texturas
            {
                listaTexturasRing.Add(Content.Load<Texture2D>("Texturas/texturaRing_1"));
                listaTexturasRing.Add(Content.Load<Texture2D>("Texturas/texturaRing_2"));
                listaTexturasRing.Add(Content.Load<Texture2D>("Texturas/texturaRing_3"));
                listaTexturasRing.Add(Content.Load<Texture2D>("Texturas/texturaRing_4"));
                listaTexturasRing.Add(Content.Load<Texture2D>("Texturas/texturaRing_5"));
                listaTexturasRing.Add(Content.Load<Texture2D>("Texturas/texturaRing_1"));
            }

            for (int i = 0; i < dBase.ListaNombresEscenarios.Count; i++)
            {
                listaEscenariosSec.Add(new Entity(dBase, null, "escenario_" + dBase.ListaNombresEscenarios[i] + "_sec", cTipoRender.normal, "NO_TEXTURA"));
                listaEscenariosSec[i].LightEnabled = false;
                listaEscenariosPrin.Add(new Entity(dBase, null, "escenario_" + dBase.ListaNombresEscenarios[i] + "_prin", cTipoRender.normal, "NO_TEXTURA"));
                listaEscenariosPrin[i].LightEnabled = false;
            }

            LoadActualEscenario();
        }

        private void LoadAvatars()
        {
            bool pruebaMultiplesPlayers = true;
            if (pruebaMultiplesPlayers == true)
            {
                List<Vector3> posicionesAvatares = new List<Vector3>();

                
                float alturaDelArial = -10;

                //RIGHT SIDE
                posicionesAvatares.Add(new Vector3(-56, alturaDelArial, +3 * 9));
                // Crowd of 22 avatars at height -10: seven along x -56 with z from 27 to -27 in
                // steps of 9, and seven along x -66 shifted by 5 (z 32 to -22).
                posicionesAvatares.Add(new Vector3(-56, alturaDelArial, +2 * 9));
                posicionesAvatares.Add(new Vector3(-56, alturaDelArial, +1 * 9));
                posicionesAvatares.Add(new Vector3(-56, alturaDelArial, +0 * 9));
                posicionesAvatares.Add(new Vector3(-56, alturaDelArial, -1 * 9));
                posicionesAvatares.Add(new Vector3(-56, alturaDelArial, -2 * 9));
                posicionesAvatares.Add(new Vector3(-56, alturaDelArial, -3 * 9));
                //LEFT SIDE
                posicionesAvatares.Add(new Vector3(-66, alturaDelArial, +5 + 3 * 9));
                posicionesAvatares.Add(new Vector3(-66, alturaDelArial, +5 + 2 * 9));
                posicionesAvatares.Add(new Vector3(-66, alturaDelArial, +5 + 1 * 9));
                posicionesAvatares.Add(new Vector3(-66, alturaDelArial, +5 + 0 * 9));
                posicionesAvatares.Add(new Vector3(-66, alturaDelArial, +5 + -1 * 9));
                posicionesAvatares.Add(new Vector3(-66, alturaDelArial, +5 + -2 * 9));
                posicionesAvatares.Add(new Vector3(-66, alturaDelArial, +5 + -3 * 9));
                //BACK SIDE
                posicionesAvatares.Add(new Vector3(-38, alturaDelArial, 30));
                // Four more along z 30 and four along z -30, each at x -38, -29, -20 and -10.
                posicionesAvatares.Add(new Vector3(-29, alturaDelArial, 30));
                posicionesAvatares.Add(new Vector3(-20, alturaDelArial, 30));
                posicionesAvatares.Add(new Vector3(-10, alturaDelArial, 30));

                posicionesAvatares.Add(new Vector3(-38, alturaDelArial, -30));
                posicionesAvatares.Add(new Vector3(-29, alturaDelArial, -30));
                posicionesAvatares.Add(new Vector3(-20, alturaDelArial, -30));
                posicionesAvatares.Add(new Vector3(-10, alturaDelArial, -30));
                
                for (int i = 0; i < posicionesAvatares.Count; i++)
                {
                    // Each crowd avatar gets dBase's shared random source and the shared scene
                    // list.
                    dBase.ListaAmigosAvatar.Add(new cAmigoAvatar(dBase, dBase.random, dBase.scene, posicionesAvatares[i], 9, 0));
                }
            }
        }

        /// <summary>
        /// Second loading stage: builds every 2D element and loads its texture lists. Full-screen
        /// panels are centred at (512, -384) with size 1024x768, the layout every full-screen
        /// object in this class shares; the menu base and ropes are 1.25 times that. Most panels
        /// start at Fading 0 and UpdateHUD fades them in.
        /// </summary>
        private void LoadHUD()
        {
            marcadorTiempoPartida = new cCypher2D(dBase, new Vector2(512, -100), 40 * Vector2.One, 6);
            marcadorTiempoPartida.tipoReposicionado = cCypher2D.cTipoReposicionado.center;

            fondoFuegoPrincipal = new cObject2D(dBase, "fondoFuego_1", new Vector2(-200, -630), new Vector2(200, 200));
            fondoFuegoSecundario = new cObject2D(dBase, "fondoFuego_1", new Vector2(1024+200, -630), new Vector2(200, 200));

            for (int i = 1; i <= 9; i++)
            {
                listaTexturasFuego.Add(Content.Load<Texture2D>("Texturas/fondoFuego_" + (i)));
            }            
            fondoAyudaSparring = new cObject2D(dBase, "fondoAyudaSparring", new Vector2(512, 384 - 768), new Vector2(1024, 768));
            fondoAyudaSparring.Fading = 0;
            fondoCameraElegida = new cObject2D(dBase, "fondoCameraElegida", new Vector2(512 + 418, -100), new Vector2(60, 60));
            fondoCameraElegida.Fading = 0;

            float sizeMenues = 1.25f;
            fondoMenuBase = new cObject2D(dBase, "fondoMenuBase", new Vector2(512, 384 - 768), sizeMenues * new Vector2(1024, 768));
            fondoMenuCuerdas = new cObject2D(dBase, "fondoMenuCuerdas", new Vector2(512, 384 - 768), sizeMenues*new Vector2(1024, 768));
            fondoMenu= new cObject2D(dBase, "fondoMenu", new Vector2(512, 384 - 768), new Vector2(1024, 768));

            fondoNoSaves = new cObject2D(dBase, "fondoNoSaves", new Vector2(200, -70), new Vector2(200, 24));

            // Bobbing path on the y axis: 0, +10, 0, -10 and back to 0.
            splineMovimientoListaFondoOpcion = new cSpline(dBase);
            splineMovimientoListaFondoOpcion.AddPoint2D(new Vector2(0 , 0), false);
            splineMovimientoListaFondoOpcion.AddPoint2D(new Vector2(0, 10), false);
            splineMovimientoListaFondoOpcion.AddPoint2D(new Vector2(0, 0), false);
            splineMovimientoListaFondoOpcion.AddPoint2D(new Vector2(0, -10), false);
            splineMovimientoListaFondoOpcion.AddPoint2D(new Vector2(0, 0), true);

            texturaOpcion3Normal = Content.Load<Texture2D>("Texturas/fondoOpcion_3");
            texturaOpcion3Trial = Content.Load<Texture2D>("Texturas/fondoOpcion_3_trial");
            // Six menu rows, one per cTipoPartida value, 55 units apart and each 180x60 (0.75 of
            // 240x80).
            for (int i = 0; i < 6; i++)
            {
                listaFondosOpcion.Add(new cObject2D(dBase, "fondoOpcion_" + (i + 1).ToString(), new Vector2(570, -180 - (55 * i)), 0.75f * new Vector2(1024 - 784, 288 - 208)));
            }

            // One thumbnail per scenario, which relies on LoadScene having filled
            // listaEscenariosPrin first.
            for (int i = 0; i < listaEscenariosPrin.Count; i++)//escenarios
            {
                listaFondosEscenario.Add(new cObject2D(dBase, "fondoEscenario_" + dBase.ListaNombresEscenarios[i], new Vector2(999250, -320), new Vector2(310,310)));
                listaFondosEscenario[i].Fading = 0;
            }

            fondoDificultad = new cObject2D(dBase, "fondoDificultad_1", new Vector2(512+61, -570), new Vector2(130, 30));
            fondoDificultad.Fading = 0;

            fondoNuestrosJuegos = new cObject2D(dBase, "fondoNuestrosJuegos", new Vector2(512, 384 - 768), new Vector2(1024, 768));
            fondoNuestrosJuegos.Fading = 0;
            
            // Five help images, one per mode except Exit, in the order UpdateBasicsA indexes them.
            for (int i = 0; i < 5; i++)
            {
                listaTexturasAyuda.Add(Content.Load<Texture2D>("Texturas/fondoAyuda" + (i + 1)));
            }            
            fondoAyuda = new cObject2D(dBase, "fondoAyuda1", new Vector2(512, 384 - 768), new Vector2(1024, 768));
            fondoAyuda.Fading = 0;

            fondoOpciones = new cObject2D(dBase, "fondoOpciones", new Vector2(512, 384 - 768), new Vector2(1024, 768));
            fondoOpciones.Fading = 0;

            // Four control-scheme images per player, indexed by each avatar's EsquemaControl.
            listaTexturasEsquemaControlPJ.Add(Content.Load<Texture2D>("Texturas/fondoEsquemaPJControl_A"));            
            listaTexturasEsquemaControlPJ.Add(Content.Load<Texture2D>("Texturas/fondoEsquemaPJControl_B"));
            listaTexturasEsquemaControlPJ.Add(Content.Load<Texture2D>("Texturas/fondoEsquemaPJControl_C"));
            listaTexturasEsquemaControlPJ.Add(Content.Load<Texture2D>("Texturas/fondoEsquemaPJControl_D"));

            listaTexturasEsquemaControlSJ.Add(Content.Load<Texture2D>("Texturas/fondoEsquemaSJControl_A"));
            listaTexturasEsquemaControlSJ.Add(Content.Load<Texture2D>("Texturas/fondoEsquemaSJControl_B"));
            listaTexturasEsquemaControlSJ.Add(Content.Load<Texture2D>("Texturas/fondoEsquemaSJControl_C"));
            listaTexturasEsquemaControlSJ.Add(Content.Load<Texture2D>("Texturas/fondoEsquemaSJControl_D"));            

            fondoEsquemaControlPrimerJugador = new cObject2D(dBase, "fondoEsquemaPJControl_A", new Vector2(512 + 278, -395 + 185), new Vector2(300, 340));
            fondoEsquemaControlPrimerJugador.Fading = 0;
            fondoEsquemaControlSegundoJugador = new cObject2D(dBase, "fondoEsquemaSJControl_A", new Vector2(512 + 278, -395 - 145), new Vector2(300, 300));
            fondoEsquemaControlSegundoJugador.Fading = 0;

            fondoTipoCamera = new cObject2D(dBase, "fondoTipoCamera", new Vector2(512 - 42, -190 + 10), 0.75f * new Vector2(200, 50));
            fondoTipoCamera.Fading = 0;
            textoTipoCamera = new cTextWriter(dBase);
            textoTipoCamera.Position2D = new Vector2(512 - 62, -215);
            textoTipoCamera.Size = 27f*1.5f;
            textoTipoCamera.Fading = 0;

            fondoInvertirEjes = new cObject2D(dBase, "fondoInvertirEjes", new Vector2(512 - 42, -260), 0.75f * new Vector2(200, 50));
            fondoInvertirEjes.Fading = 0;
            textoInvertirEjes = new cTextWriter(dBase);
            textoInvertirEjes.Position2D = new Vector2(512 - 62, -295);
            textoInvertirEjes.Size = 27 * 1.5f;
            textoInvertirEjes.Fading = 0;

            fondoVolumenFX = new cObject2D(dBase, "fondoVolumenFX", new Vector2(512 - 42, -340), 0.75f * new Vector2(200, 50));
            textoVolumenFX = new cTextWriter(dBase);
            textoVolumenFX.Position2D = new Vector2(512 - 62, -375);
            textoVolumenFX.Size = 27 * 1.5f;
            textoVolumenFX.Fading = 0;

            fondoVolumenMusica = new cObject2D(dBase, "fondoVolumenMusica", new Vector2(512 - 42, -420), 0.75f * new Vector2(200, 50));
            textoVolumenMusica = new cTextWriter(dBase);
            textoVolumenMusica.Position2D = new Vector2(512 - 62, -455);
            textoVolumenMusica.Size = 27 * 1.5f;
            textoVolumenMusica.Fading = 0;

            temporizadorEntreCambioDeOpciones = new cTimer();

            fondoRanking = new cObject2D(dBase, "fondoRanking", new Vector2(512, 384 - 768), new Vector2(1024, 768));
            fondoRanking.Fading = 0;

            fondoPurchase = new cObject2D(dBase, "fondoPurchase", new Vector2(512-152, -110), new Vector2(130, 130));
            fondoPurchase.Fading = 0;

            // Five difficulty images, one per cDificultad value in enum order.
            for (int i = 0; i < 5; i++)
            {
                listaTexturasDificultad.Add(Content.Load<Texture2D>("Texturas/fondoDificultad_" + (i + 1).ToString()));
            }

            fondoPause = new cObject2D(dBase, "fondoPause", new Vector2(512, 384 - 768), new Vector2(1024, 768));
            fondoPause.Fading = 0;


            fondoResumen= new cObject2D(dBase, "fondoResumen", new Vector2(512, 384 - 768), new Vector2(1024, 768));
            fondoResumen.Fading = 0;

            fondoLockedInDemo = new cObject2D(dBase, "fondoLockedInDemo", new Vector2(512, 384 - 768), new Vector2(1024, 768));
            fondoLockedInDemo.Fading = 0;

            fondoEresUnGuest = new cObject2D(dBase, "fondoEresUnGuest", new Vector2(512, 384 - 768), new Vector2(1024, 768));
            fondoEresUnGuest.Fading = 0;
        }

        /// <summary>
        /// Runs one loading stage per call and returns false until all three are done, so the
        /// fourth call returns true. Order matters because LoadHUD reads listaEscenariosPrin, which
        /// LoadScene fills. The avatars stage also calls base.LoadContent once more.
        /// </summary>
        private bool LoadAssets()
        {            
            switch (estadosDeCarga)
            {
                case cEstadosDeCarga.scene:
                    LoadScene();                    
                    estadosDeCarga = cEstadosDeCarga.hud;                                       
                    manejadorDeTextoEstadosCarga.Texto = "LOADING...";
                    return false;                    
                case cEstadosDeCarga.hud:
                    LoadHUD();                    
                    estadosDeCarga = cEstadosDeCarga.avatars;                    
                    manejadorDeTextoEstadosCarga.Texto = "LOADING...";
                    return false;                    
                case cEstadosDeCarga.avatars:                    
                    LoadAvatars();
                    estadosDeCarga = cEstadosDeCarga.finalizado;
                    manejadorDeTextoEstadosCarga.Texto = "LOADING...";
                    base.LoadContent();
                    return false;
                case cEstadosDeCarga.finalizado: 
                   
                    return true;
                default:
                   

                    return false;
            }
        }
    }
}
