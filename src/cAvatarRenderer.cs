using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System;
using System.Collections;
using System.Collections.Generic;

using AvatarPunch;

/// <summary>
/// Holds one player's avatar. It comes from the signed-in gamer at PlayerIndex, or is random when
/// that gamer is absent or has no valid avatar. UpdateCargaAvatar decides which.
/// </summary>
public class cAvatarRenderer
{
    #region Variables

    private cBase dBase;

    public PlayerIndex PlayerIndex;
    public PlayerIndex playerIndexAnterior;

    AvatarRenderer avatarRenderer;
    AvatarDescription avatarDescription;

    cEstadoCargaAvatar estadoCargaAvatar;

    bool necesitaComprobacionDeQueNoEsMismoPlayerQueElPrimero;

    #endregion

    #region Variables para saber si es el mismo avatar
    AvatarDescription avatarDescriptionUltimaValida;
    AvatarRenderer avatarRendererUltimaValida;
    #endregion

    #region Variables de light
    private float lightRotation = 90;
    private Vector3 defaultAmbientColor = new Vector3(0.4f, 0.4f, 0.4f);
    private Vector3 defaultLightColor = new Vector3(0.55f, 0.55f, 0.55f);
    #endregion


    #region Variables Public
    /// <summary>
    /// Indica si el avatar es cargado de un Gamer de esa index o si, en su defecto, es un avatar Aleatorio
    /// </summary>
    public bool EsRandom = true;
    #endregion

    #region Constructor
    public cAvatarRenderer(cBase dBase, bool necesitaComprobacionDeQueNoEsMismoPlayerQueElPrimero)
    {
        this.dBase = dBase;
        this.necesitaComprobacionDeQueNoEsMismoPlayerQueElPrimero = necesitaComprobacionDeQueNoEsMismoPlayerQueElPrimero;
    }
    #endregion

    #region Propiedades
    public AvatarRenderer Renderer
    {
        get { return avatarRenderer; }
    }
    public AvatarDescription Description
    {
        get { return avatarDescription; }
    }

    public Matrix World
    {
        get { return avatarRenderer.World; }
        set { avatarRenderer.World = value; }
    }
    public Matrix Projection
    {
        get { return avatarRenderer.Projection; }
        set { avatarRenderer.Projection = value; }
    }
    public Matrix View
    {
        get { return avatarRenderer.View; }
        set { avatarRenderer.View = value; }
    }

    /// <summary>
    /// Gets or sets the ambient light color.
    /// </summary>
    public Vector3 AmbientLightColor
    {
        get { return avatarRenderer.AmbientLightColor; }
        set { avatarRenderer.AmbientLightColor = value; }
    }

    /// <summary>
    /// Gets or sets the directional light color.
    /// </summary>
    public Vector3 LightColor
    {
        get { return avatarRenderer.LightColor; }
        set { avatarRenderer.LightColor = value; }
    }

    /// <summary>
    /// Gets or sets the directional light direction.
    /// </summary>
    public Vector3 LightDirection
    {
        get { return avatarRenderer.LightDirection; }
        set { avatarRenderer.LightDirection = value; }
    }

    public float LightRotation
    {
        get { return lightRotation; }
    }
    public Vector3 DefaultAmbientColor
    {
        get { return defaultAmbientColor; }
    }
    public Vector3 DefaultLightColor
    {
        get { return defaultLightColor; }
    }

    public bool Ready
    {
        get { return avatarRenderer != null &&
                     avatarRenderer.State == AvatarRendererState.Ready; }
    }
    #endregion

    #region Funciones

    #region Set, Unset y Update
    /// <summary>
    /// Drops the current renderer first, so Ready stays false until the description request
    /// completes.
    /// </summary>
    void LoadAvatar(Gamer gamer)
    {
        UnloadAvatar();
        // LoadAvatarDescription runs when the request completes, so the fields are set later, not
        // by this call.
        AvatarDescription.BeginGetFromGamer(gamer, LoadAvatarDescription, null);
    }
    void LoadAvatarDescription(IAsyncResult result)
    {
        avatarDescription = AvatarDescription.EndGetFromGamer(result);

        if (avatarDescription.IsValid)
        {
            //Es un avatar válido y por lo tanto cargado !
            if (avatarDescriptionUltimaValida == avatarDescription &&
                avatarRendererUltimaValida != null)
            {
                avatarRenderer = avatarRendererUltimaValida;
            }
            else
            {
                avatarRenderer = new AvatarRenderer(avatarDescription);
                avatarRendererUltimaValida = avatarRenderer;
            }
            avatarDescriptionUltimaValida = avatarDescription;
            EsRandom = false;
        }
        else
        {
            //Cargamos uno aleatorio

            LoadRandomAvatar();
        }
    }
    /// <summary>
    /// Works synchronously: the description and renderer exist on return. Ready still waits on the
    /// renderer's own loading.
    /// </summary>
    void LoadRandomAvatar()
    {
        UnloadAvatar();

        avatarDescription = AvatarDescription.CreateRandom();
        avatarRenderer = new AvatarRenderer(avatarDescription);
        avatarDescriptionUltimaValida = avatarDescription;
        EsRandom = true;
    }
    void UnloadAvatar()
    {
        if (avatarRenderer != null)
        {
            // The last valid gamer's renderer is kept for reuse; any other is released here.
            if (avatarRenderer != avatarRendererUltimaValida)
                avatarRenderer.Dispose();
            avatarRenderer = null;
        }
    }

    /// <summary>
    /// Runs only after Start has been pressed. indicePlayer stays -1 when no signed-in gamer has
    /// this PlayerIndex, and it is read only when playerValido is true.
    /// </summary>
    public void UpdateCargaAvatar()
    {
        if (dBase.StartApretado)
        {
            //Recorremos todos los Players para ver si la variable PlayerIndex existe dentro de los Player conectados
            bool playerValido = false;
            int indicePlayer = -1; //Por defecto está en -1 , podría ir en primera posición
            for (int i = 0; i < SignedInGamer.SignedInGamers.Count; i++)
            {
                if (SignedInGamer.SignedInGamers[i].PlayerIndex == PlayerIndex)
                {
                    playerValido = true;
                    indicePlayer = i;
                }
            }

            #region Comprobaciones adicionales por si queremos que el Player escogido sea siempre diferente al Primer Player y al Player de la izquierda
            //Comprobación de que si quieren tergiversar el sistema para que nunca se vea repetido el mismo avatar.
            if (necesitaComprobacionDeQueNoEsMismoPlayerQueElPrimero)
            {
                if (dBase.TipoPartida == AvatarPunch.AvatarPunch.cTipoPartida.TwoPlayers)
                {
                    if (dBase.RecalcularAvatarSegundoJugador)
                    {
                        // Clearing the flag first means each request causes exactly one load.
                        dBase.RecalcularAvatarSegundoJugador = false;
                        if (playerValido)
                        {
                            this.LoadAvatar(SignedInGamer.SignedInGamers[indicePlayer]);
                            estadoCargaAvatar = cEstadoCargaAvatar.comoUser;
                        }
                        else
                        {
                            this.LoadRandomAvatar();
                            estadoCargaAvatar = cEstadoCargaAvatar.comoRandom;
                        }
                    }
                    // Runs on every call. If both players hold equal descriptions, this one
                    // becomes random so the two never show the same avatar.
                    if (dBase.AvatarRendererPrimerJugador.Description == dBase.AvatarRendererSegundoJugador.Description)
                    {
                        this.LoadRandomAvatar();
                        //Esto está hecho porque queremos just for fun que pueden ser los dos avatares escogidos random__!! Queda gracioso
                        playerValido = false;
                        return;
                    }
                }
                else
                {
                    //Aquí jugamos con el Player Izq
                    if (dBase.AvatarRendererPrimerJugador.Description == dBase.AvatarRendererSegundoJugador.Description)
                    {
                        this.LoadRandomAvatar();
                        //Esto está hecho porque queremos just for fun que pueden ser los dos avatares escogidos random__!! Queda gracioso
                        playerValido = false;
                        return;
                    }
                }
            }
            #endregion

            //Primera vez que entra, no se ha cargado Avatar ninguno
            else
            {
                TenerEnCuentaEstado(playerValido, indicePlayer);
            }
        }
    }

    /// <summary>
    /// noCargado loads once. comoRandom switches to the gamer as soon as that gamer signs in.
    /// comoUser falls back to random when the gamer is gone.
    /// </summary>
    private void TenerEnCuentaEstado(bool playerValido, int indicePlayer)
    {
        switch (estadoCargaAvatar)
        {
            case cEstadoCargaAvatar.noCargado:
                // Loads only if no description exists yet.
                if (this.avatarDescription == null)
                {
                    if (playerValido)
                    {
                        this.LoadAvatar(SignedInGamer.SignedInGamers[indicePlayer]);
                        estadoCargaAvatar = cEstadoCargaAvatar.comoUser;
                    }
                    else
                    {
                        this.LoadRandomAvatar();
                        estadoCargaAvatar = cEstadoCargaAvatar.comoRandom;
                    }
                }
                break;
            case cEstadoCargaAvatar.comoRandom:
                //Próxima vez que se mira si no carga Rand
                if (playerValido)
                {
                    this.LoadAvatar(SignedInGamer.SignedInGamers[indicePlayer]);
                    estadoCargaAvatar = cEstadoCargaAvatar.comoUser;
                }
                break;
            case cEstadoCargaAvatar.comoUser:
                if (!playerValido)
                {
                    //Estas cargado como user y realmente no es válido, cargamos un random
                    this.LoadRandomAvatar();
                    estadoCargaAvatar = cEstadoCargaAvatar.comoRandom;
                }
                break;
        }
    }

    enum cEstadoCargaAvatar
    {
        noCargado,
        comoUser,
        comoRandom
    }
    /// <summary>
    /// Without the check flag, the next update swaps this for the gamer's avatar if that gamer is
    /// signed in.
    /// </summary>
    public void ForceRandom()
    {
        this.LoadRandomAvatar();
        estadoCargaAvatar = cEstadoCargaAvatar.comoRandom;
    }
    #endregion

    #region Draw
    /// <summary>
    /// avatarRenderer is null before any load, and again while LoadAvatar waits for its callback.
    /// Ready covers both cases.
    /// </summary>
    public void Draw(IList<Matrix> bones, AvatarExpression expression)
    {
        // Draw the avatar.
        avatarRenderer.Draw(bones, expression);
    }
    #endregion

    #endregion
}
