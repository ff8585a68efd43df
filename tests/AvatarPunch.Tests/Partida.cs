using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarPunch.Tests
{
    /// <summary>
    /// Runs the game the way Program does, on a thread of its own, with its saves in a folder of
    /// the test's, and drives it with SDL virtual pads (shared/PLATFORM.md). The test reads the
    /// game's own fields to see where it is.
    /// </summary>
    public sealed class Partida : IDisposable
    {
        public enum Boton { A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, LeftStick = 7, LeftShoulder = 9, RightShoulder = 10, DPadUp = 11, DPadDown = 12, DPadLeft = 13, DPadRight = 14 }
        public enum Eje { IzquierdoX = 0, IzquierdoY = 1, DerechoX = 2, DerechoY = 3, GatilloIzquierdo = 4, GatilloDerecho = 5 }

        [DllImport("libSDL2-2.0.so.0")] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport("libSDL2-2.0.so.0")] private static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("libSDL2-2.0.so.0")] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("libSDL2-2.0.so.0")] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        /// <summary>
        /// MonoGame takes the first thread that uses it as its UI thread, so every game of the
        /// test run runs on this one.
        /// </summary>
        private static readonly BlockingCollection<Action> trabajos = new BlockingCollection<Action>();
        private static readonly Thread hilo = IniciarHilo();
        private readonly ManualResetEventSlim terminado = new ManualResetEventSlim();
        private Ejecutor ejecutor;

        /// <summary>
        /// Runs the test's own calls on the game's thread, between two of its updates.
        /// </summary>
        private sealed class Ejecutor : GameComponent
        {
            public readonly ConcurrentQueue<Action> Pendientes = new ConcurrentQueue<Action>();

            public Ejecutor(Game game)
                : base(game)
            {
            }

            public override void Update(GameTime gameTime)
            {
                Action accion;
                while (Pendientes.TryDequeue(out accion))
                    accion();
            }
        }
        private Exception errorDelJuego;
        private readonly IntPtr[] pads = new IntPtr[4];
        private readonly int[] indicesPads = new int[4];
        private int numPads;

        public readonly AvatarPunch Juego;
        public readonly string CarpetaSaves;

        public Partida(string carpetaSaves = null)
        {
            CarpetaSaves = carpetaSaves ?? Path.Combine(Path.GetTempPath(), "avatarpunch-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("AVATARPUNCH_SAVES", CarpetaSaves);
            AvatarPunch juego = null;
            ManualResetEventSlim creado = new ManualResetEventSlim();
            trabajos.Add(() =>
            {
                try
                {
                    // Not disposed: disposing shuts SDL down, and Mesa's GLX crashes when the next
                    // game starts it again in the same process.
                    juego = new AvatarPunch();
                    // A frame takes half a second or more under the software renderer, and fixed
                    // steps of 1/60 s would run each pad input for thirty updates at once: the game
                    // steps half a second at a time here, one update a frame.
                    juego.TargetElapsedTime = juego.MaxElapsedTime;
                    juego.Components.Add(ejecutor = new Ejecutor(juego));
                    creado.Set();
                    juego.Run();
                }
                catch (Exception e)
                {
                    errorDelJuego = e;
                }
                finally
                {
                    creado.Set();
                    terminado.Set();
                }
            });
            Assert.True(creado.Wait(120000), "the last game did not end");
            Juego = juego;
            Assert.Null(errorDelJuego);
            // The pads are attached once the game has run its first frames, so SDL is up.
            Esperar(() => Leer<cBase>("dBase") != null, 20, "the game to load");
        }

        /// <summary>
        /// Plugs in one more virtual pad; the first is PlayerIndex.One, the next Two, and so on.
        /// </summary>
        public int ConectarPad()
        {
            int indice = SDL_JoystickAttachVirtual(1, 6, 15, 0);
            indicesPads[numPads] = indice;
            pads[numPads] = SDL_JoystickOpen(indice);
            Esperar(() => Microsoft.Xna.Framework.Input.GamePad.GetState((PlayerIndex)numPads).IsConnected, 5, "the virtual pad to connect");
            return numPads++;
        }

        public void Mantener(int pad, Boton boton, bool pulsado)
        {
            SDL_JoystickSetVirtualButton(pads[pad], (int)boton, (byte)(pulsado ? 1 : 0));
        }

        public void MoverEje(int pad, Eje eje, short valor)
        {
            SDL_JoystickSetVirtualAxis(pads[pad], (int)eje, valor);
        }

        /// <summary>
        /// Holds a button until the game shows it took it (a frame here can take most of a second
        /// under a software renderer), then lets it go and waits until the game has seen that too.
        /// </summary>
        public void PulsarHasta(int pad, Boton boton, Func<bool> condicion, string que, double segundos = 10)
        {
            Mantener(pad, boton, true);
            Esperar(condicion, segundos, que);
            Mantener(pad, boton, false);
            EsperarFrames(2);
        }

        public void InclinarHasta(int pad, Eje eje, short valor, Func<bool> condicion, string que, double segundos = 10)
        {
            MoverEje(pad, eje, valor);
            Esperar(condicion, segundos, que);
            MoverEje(pad, eje, 0);
            EsperarFrames(2);
        }

        /// <summary>
        /// Waits until the game has run n more updates.
        /// </summary>
        public void EsperarFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                TimeSpan antes = Base.GameTime.TotalGameTime;
                Esperar(() => Base.GameTime.TotalGameTime != antes, 10, "a frame");
            }
        }

        /// <summary>
        /// From the boot to the menu with the pad given: Start skips the video and takes player one.
        /// </summary>
        public void LlegarAlMenu(int pad)
        {
            PulsarHasta(pad, Boton.Start, () => Base.StartApretado, "the press-start screen to take Start", 40);
            Esperar(() => EstadoGlobal == "refrescando" && Leer<cObject2D>("fondoMenu").Fading >= 1, 60, "the menu");
        }

        private static Thread IniciarHilo()
        {
            Thread hilo = new Thread(() =>
            {
                foreach (Action trabajo in trabajos.GetConsumingEnumerable())
                    trabajo();
            });
            hilo.IsBackground = true;
            hilo.Start();
            return hilo;
        }

        /// <summary>
        /// Steps the menu's difficulty down with LB (it wraps) until it is the one given.
        /// </summary>
        public void ElegirDificultad(int pad, AvatarPunch.cDificultad dificultad)
        {
            while (Base.Dificultad != dificultad)
            {
                AvatarPunch.cDificultad antes = Base.Dificultad;
                PulsarHasta(pad, Boton.LeftShoulder, () => Base.Dificultad != antes, "the difficulty to change");
            }
        }

        /// <summary>
        /// Moves the menu down to the mode and starts it with A.
        /// </summary>
        public void Empezar(int pad, AvatarPunch.cTipoPartida modo)
        {
            while (Base.TipoPartida != modo)
            {
                AvatarPunch.cTipoPartida antes = Base.TipoPartida;
                InclinarHasta(pad, Eje.IzquierdoY, short.MaxValue, () => Base.TipoPartida != antes, "the menu to move down");
            }
            PulsarHasta(pad, Boton.A, () => Base.EstadosJuego == AvatarPunch.cEstadosJuego.jugando, "the match to start");
        }

        public bool Terminado
        {
            get { return terminado.IsSet; }
        }

        /// <summary>
        /// Waits until the condition holds. Once the game runs, the seconds are the game's own: a
        /// frame takes from half a second to several here, as the machine is loaded. A game that
        /// runs no frame for as many seconds of real time fails the wait as well.
        /// </summary>
        public void Esperar(Func<bool> condicion, double segundos, string que)
        {
            Stopwatch reloj = Stopwatch.StartNew();
            Stopwatch sinFrames = Stopwatch.StartNew();
            TimeSpan? inicio = TiempoDeJuego();
            TimeSpan? ultimo = inicio;
            while (!condicion())
            {
                Assert.True(errorDelJuego == null, "the game threw: " + errorDelJuego);
                TimeSpan? ahora = TiempoDeJuego();
                if (ahora != ultimo)
                {
                    ultimo = ahora;
                    sinFrames.Restart();
                }
                double pasado = inicio.HasValue && ahora.HasValue ? (ahora.Value - inicio.Value).TotalSeconds : reloj.Elapsed.TotalSeconds;
                if (pasado > segundos || sinFrames.Elapsed.TotalSeconds > segundos)
                    Assert.Fail("timed out waiting for " + que + " (" + Situacion() + ")");
                Thread.Sleep(20);
            }
        }

        private TimeSpan? TiempoDeJuego()
        {
            cBase dBase = Leer<cBase>("dBase");
            if (dBase == null || dBase.GameTime == null)
                return null;
            return dBase.GameTime.TotalGameTime;
        }

        public void EnElJuego(Action accion)
        {
            Exception error = null;
            ManualResetEventSlim hecho = new ManualResetEventSlim();
            ejecutor.Pendientes.Enqueue(() =>
            {
                try
                {
                    accion();
                }
                catch (Exception e)
                {
                    error = e;
                }
                hecho.Set();
            });
            Esperar(() => hecho.IsSet, 20, "the game to run the test's call");
            if (error != null)
                throw new Exception("the call failed in the game", error);
        }

        /// <summary>
        /// Calls a private method of dueno's; from the test's calls that EnElJuego runs.
        /// </summary>
        public object Llamar(object dueno, string metodo, params object[] argumentos)
        {
            return dueno.GetType().GetMethod(metodo, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(dueno, argumentos);
        }

        public void Escribir(string nombre, object valor, object dueno)
        {
            for (Type tipo = dueno.GetType(); tipo != null; tipo = tipo.BaseType)
            {
                FieldInfo campo = tipo.GetField(nombre, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (campo != null)
                {
                    campo.SetValue(dueno, valor);
                    return;
                }
            }
            throw new MissingMemberException(dueno.GetType().Name, nombre);
        }

        private string Situacion()
        {
            TimeSpan? tiempo = TiempoDeJuego();
            if (tiempo == null)
                return "loading";
            return EstadoGlobal + ", " + Base.EstadosJuego + ", " + Base.TipoPartida + ", game time " + tiempo;
        }

        /// <summary>
        /// The private field or property of the game (or of dueno) with that name.
        /// </summary>
        public T Leer<T>(string nombre, object dueno = null)
        {
            dueno = dueno ?? Juego;
            for (Type tipo = dueno.GetType(); tipo != null; tipo = tipo.BaseType)
            {
                FieldInfo campo = tipo.GetField(nombre, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (campo != null)
                    return (T)campo.GetValue(dueno);
                PropertyInfo propiedad = tipo.GetProperty(nombre, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (propiedad != null)
                    return (T)propiedad.GetValue(dueno);
            }
            throw new MissingMemberException(dueno.GetType().Name, nombre);
        }

        public string EstadoGlobal
        {
            get { return Leer<object>("estadosGlobales").ToString(); }
        }

        public cBase Base
        {
            get { return Leer<cBase>("dBase"); }
        }

        public void Dispose()
        {
            // The pads go before the game does, so the next game's first pad is PlayerIndex.One.
            for (int i = numPads - 1; i >= 0; i--)
                SDL_JoystickDetachVirtual(indicesPads[i]);
            Microsoft.Xna.Framework.GamerServices.Guide.SimulateTrialMode = true;
            try
            {
                if (!Terminado)
                    Esperar(() => !Microsoft.Xna.Framework.Input.GamePad.GetState(PlayerIndex.One).IsConnected, 10, "the pads to go");
            }
            finally
            {
                if (!Terminado)
                    Juego.Exit();
            }
            terminado.Wait(30000);
            if (errorDelJuego != null)
                throw new Exception("the game threw", errorDelJuego);
        }
    }
}
