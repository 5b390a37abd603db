/*
 * Moves and dresses one remote racer from network packets. Each call to update turns a packet into
 * a straight-line move from the racer's current position to a target, spread over the time since
 * the previous packet. OnUpdate, run every frame, advances along that move and then places an
 * edge-of-screen arrow. Facing is kept in the y rotation. Style choices arrive as names, and
 * applyStyle hands them to the racer's StyleManager with a fixed alpha.
 */
using UnityEngine;
using System;

public class NetworkPlayerSyncHandler
{
    private GameObject remotePlayer;
    private string playerName;
    /// <summary>
    /// Time.time of the previous packet; the gap to the next packet becomes the length of the move.
    /// </summary>
    private float lastSynchronizationTime;
    private float syncTime, syncDelay;
    private TextMesh textMesh;
    private GameObject levelOverPlayerParticel;

	/// <summary>
	/// Alpha that applyStyle sets on both of a remote racer's colours.
	/// </summary>
	const float NETWORK_PLAYER_ALPHA_VALUE = 0.65f;

    /// <summary>
    /// Start of the current move; while it is still the zero vector, OnUpdate takes it that no
    /// packet has arrived and does nothing.
    /// </summary>
    private Vector3 syncStartPosition = new Vector3();
    private Vector3 syncEndPosition = new Vector3();

    private StyleManager styleManager;
    private ToonAnimHandler toonAnimHandler;

    private Transform nameLabel;

    private GameObject arrow;

    private GameObject distanceLabel;

    /// <summary>
    /// Tints the arrow and its distance text with the racer's colour and writes the name onto the
    /// NameLabel child; the children looked up by name must exist, as each lookup is dereferenced
    /// at once.
    /// </summary>
    public NetworkPlayerSyncHandler(GameObject remotePlayer, GameObject arrow, string playerName, Color color)
    {
        this.remotePlayer = remotePlayer;
        this.playerName = playerName;
        this.arrow = arrow;
        // The first packet interpolates over the time since this racer was added, not since the
        // game started.
        lastSynchronizationTime = Time.time;

        arrow.GetComponentsInChildren<UnityEngine.UI.Image>(true)[0].color = color;

        distanceLabel = this.arrow.transform.Find("distance").gameObject;
        distanceLabel.GetComponent<UnityEngine.UI.Text>().color = color;

        nameLabel = remotePlayer.transform.FindChild("NameLabel");
        nameLabel.rotation = Quaternion.Euler(Vector3.zero);

        TextMesh textMesh = nameLabel.GetComponent<TextMesh>();

        textMesh.text = playerName;
        textMesh.color = color;

        this.textMesh = remotePlayer.GetComponentInChildren<TextMesh>();

        toonAnimHandler = remotePlayer.GetComponent<ToonAnimHandler>();

        levelOverPlayerParticel = remotePlayer.transform.Find("LevelOverplayerParticel").gameObject;

        styleManager = remotePlayer.GetComponent<StyleManager>();
    }

    private NetworkPlayerSyncHandler()
    {
    }

    public String getPlayerName()
    {
        return playerName;
    }

    /// <summary>
    /// Without a waypoint the target is extrapolated from the packet: a gap of 0.1 s, position (10,
    /// 2, 0) and velocity (5, 0) give (10.5, 2, 0). With a waypoint, the waypoint is the target. A
    /// second packet in the same frame is dropped, which keeps syncDelay above zero for OnUpdate.
    /// Animation speed is horizontal speed over 7, so -3.5 gives 0.5.
    /// </summary>
    public virtual void update(Vector3 position, Vector2 velocity, Waypoint nextPositionIfAvailable)
    {
        float timeToReachTarget = Time.time - lastSynchronizationTime;

        if( timeToReachTarget == 0f ) 
            return;

        syncTime = 0f;
        syncDelay = timeToReachTarget;
        lastSynchronizationTime = Time.time;
        syncStartPosition = remotePlayer.transform.position;

        bool facingRight, facingLeft;

        if( nextPositionIfAvailable == null )
        {
            syncEndPosition = position + new Vector3( velocity.x, velocity.y, 0 ) * syncDelay;

            facingRight = velocity.x > 0;
            facingLeft = velocity.x < 0;
        }
        else
        {
            syncEndPosition = nextPositionIfAvailable.position;

            facingRight = syncStartPosition.x < syncEndPosition.x;
            facingLeft = syncStartPosition.x > syncEndPosition.x;
        }

        // A zero horizontal change sets neither flag, so the racer keeps its facing.
        bool wasFacingRight = isFacingRight();

        if( facingRight && !wasFacingRight )
        {
            this.Flip();
        }
        else if( facingLeft && wasFacingRight )
        {
            this.Flip();
        }

        //anim
        toonAnimHandler.speed = Mathf.Abs( velocity.x / 7f );
    }

    /// <summary>
    /// Vector3.Lerp clamps its fraction, so once syncTime passes syncDelay the racer rests on the
    /// target until the next packet; at syncTime 0.05 of a 0.1 s move it sits midway.
    /// </summary>
    public virtual void OnUpdate( float deltaTime )
    {
        if( syncStartPosition == new Vector3() )
        {
            return;
        }

        syncTime += deltaTime;

        remotePlayer.transform.position = Vector3.Lerp( syncStartPosition, syncEndPosition, syncTime / syncDelay );

        // update here the arrow position
        updateplayerArrow();
    }

    private void updateplayerArrow()
    {   
        var screenCenter = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        var playerScreenPosition = (Vector2)Camera.main.WorldToScreenPoint(remotePlayer.transform.position);
        var p = Geometric.intersectionRectangle(screenCenter, playerScreenPosition, new Vector2(0,0), Screen.width, Screen.height);

        if (p == Geometric.VECTOR2_NULL)
        {
            arrow.SetActive(false);
        }
        else
        {
            //toggle arrow to visible
            arrow.SetActive(true);
            var arrowTransform = arrow.transform;
            arrowTransform.position = p;

            float dx = p.x - screenCenter.x;
            float dy = p.y - screenCenter.y;

            // Atan2 gives degrees from the +x axis; subtracting 90 makes a point straight above
            // the centre yield 0, and the distance label is turned back by the same angle so its
            // text stays upright.
            var angle = Mathf.Atan2(dy, dx) * 180 / System.Math.PI - 90;

            arrowTransform.localEulerAngles = new Vector3(0,0,(float) angle);
            distanceLabel.transform.localEulerAngles = new Vector3(0,0,(float) -angle);

            // Screen-pixel distance divided by 100 and truncated, so 450 pixels reads 4.
            distanceLabel.GetComponent<UnityEngine.UI.Text>().text = ""+(int) (Vector2.Distance(screenCenter,playerScreenPosition)/100);
        }
    }

    public GameObject getRemotePlayer()
    {
        return remotePlayer;
    }

    public GameObject getArrow()
    {
        return arrow;
    }

    /// <summary>
    /// Right means a y angle strictly between 0 and 180; Unity reports euler angles in 0 to 360, so
    /// 0 and 180 count as left.
    /// </summary>
    private bool isFacingRight()
    {
        float rotationAngle = remotePlayer.transform.rotation.eulerAngles.y;
        return rotationAngle > 0 && rotationAngle < 180;
    }

    private void Flip()
    {
        // Multiply the player's y rotation by -1
        Vector3 eulerAngles = remotePlayer.transform.rotation.eulerAngles;
        // Negating y mirrors the heading: 90 becomes -90, which Unity reads back as 270, so
        // isFacingRight turns false.
        eulerAngles.y *= -1;
        remotePlayer.transform.rotation = Quaternion.Euler(eulerAngles);

        // TrailRenderer muss manuell gespiegelt werden, weil sonst Dash spuren falsch nachgezogen werden koennen.
        // Ursache dafuer weiss niemand
        TrailRenderer[] trailList = remotePlayer.GetComponentsInChildren<TrailRenderer>();
        foreach( TrailRenderer trail in trailList )
        {
            Vector3 localPosition = trail.transform.localPosition;

            // After the flip, a trail's x offset is made negative when facing right and positive
            // when facing left.
            if( ( isFacingRight() && localPosition.x > 0 ) || ( !isFacingRight() && localPosition.x < 0 ) )
            {
                localPosition.x *= -1;
                trail.transform.localPosition = localPosition;
            }
        }

        // The label is reset to zero rotation so the name is not mirrored with the body.
        nameLabel.rotation = Quaternion.Euler(Vector3.zero);
    }

    public void playerFinished()
    {
        levelOverPlayerParticel.SetActive( true );
    }

    /// <summary>
    /// Parses the three names into StyleSingleton enums, looks up both colours for the character
    /// colour and passes them on; the StyleManager's Start must already have run.
    /// </summary>
    public void applyStyle(string characterColorEnum, string trailEnum, string particelEnum, int characterModelId)
    {
        StyleSingleton.CharacterColor characterColor = EnumTools.fromString<StyleSingleton.CharacterColor>( characterColorEnum );
        UnityEngine.Color realCharacterColor = StyleSingleton.getInstance().getCharacterColorForCharacterColor(characterColor);
		realCharacterColor.a = NETWORK_PLAYER_ALPHA_VALUE;
		
		UnityEngine.Color realColor = StyleSingleton.getInstance().getColorForCharacterColor(characterColor);
		realColor.a = NETWORK_PLAYER_ALPHA_VALUE;
		
        StyleSingleton.Trail trail = EnumTools.fromString<StyleSingleton.Trail>( trailEnum );
        StyleSingleton.Particel particel = EnumTools.fromString<StyleSingleton.Particel>( particelEnum );

        styleManager.applyStyle(realCharacterColor, realColor, trail, particel, characterModelId);
    }
}
