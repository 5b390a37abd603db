/*
 * Dresses a racer by copying the chosen character model's mesh and material into
 * characterRenderer, tinting it, and switching on one particle effect and one trail while
 * recolouring them. Start finds the particle and trail children by name and applies the local
 * player's choices from StyleSingleton. The five-argument applyStyle also takes other racers'
 * choices, but only works after Start has filled those fields.
 */
using UnityEngine;

public class StyleManager : MonoBehaviour {

    private GameObject starParticel, ringParticel, circleParticel, richParticel;
    private GameObject trail1, trail2, trail3;

    private const string TRAIL_COLOR_KEY = "_EmisColor";
    private const string PARTICEL_COLOR_KEY = "_EmisColor";

	private const string PLAYER_GAME_OBJECT_NAME = "Player";

    public SkinnedMeshRenderer characterRenderer;

    public GameObject[] characterModelPrefab;

    void Start () {
        // Initializes the gameobjects
        starParticel = transform.Find("ParticleStar").gameObject;
        ringParticel = transform.Find("ParticleRing").gameObject;
        circleParticel = transform.Find("ParticleCircle").gameObject;
        richParticel = transform.Find("ParticleRich").gameObject;

        trail1 = transform.Find("Trail1").gameObject;
        trail2 = transform.Find("Trail2").gameObject;
        trail3 = transform.Find("Trail3").gameObject;

        applyStyle();
    }

    /// <summary>
    /// Works on a throwaway instance of the prefab that is destroyed at the end. With justCheck it
    /// only requires a StyleMenuCharacterModelInfo component; otherwise it copies the model's
    /// material and mesh into characterRenderer. A model without a SkinnedMeshRenderer throws in
    /// either mode.
    /// </summary>
    public void setCharacterModel(GameObject prefab, bool justCheck = false)
    {
        prefab = Instantiate( prefab );
        SkinnedMeshRenderer meshRenderer = prefab.GetComponentInChildren<SkinnedMeshRenderer>();

        if (meshRenderer == null)
            throw new UnityEngine.UnityException("Character model prefab " + prefab.gameObject.name + " has no SkinnedMeshRenderer.");

        if (justCheck)
        {
            StyleMenuCharacterModelInfo info = prefab.GetComponent<StyleMenuCharacterModelInfo>();

            if (info == null)
                throw new UnityEngine.UnityException("Character model prefab " + prefab.gameObject.name + " has no StyleMenuCharacterModelInfo.");
        }
        else
        {
            characterRenderer.material = meshRenderer.material;
            characterRenderer.sharedMesh = meshRenderer.sharedMesh;
        }

        UnityEngine.Object.Destroy(prefab);
    }

    public void applyStyle()
    {
        StyleSingleton styleSingleton = StyleSingleton.getInstance();

        applyStyle(
            styleSingleton.getCharacterRealColor(), 
            styleSingleton.getColorRealColor(), 
            styleSingleton.getTrail(), 
            styleSingleton.getParticel(), 
            styleSingleton.getCharacterModelId() );
    }

    public void applyStyle(Color characterColor, Color color, StyleSingleton.Trail trail, StyleSingleton.Particel particel, int characterId)
    {
        // An id past the end of characterModelPrefab is logged and the current model is kept.
        if (characterId >= characterModelPrefab.Length)
            Debug.LogError("Invalid Character id: " + characterId);
        else
            setCharacterModel(characterModelPrefab[characterId]);

        // Paint the first character renderer with character color
        SkinnedMeshRenderer firstRenderer = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        // Only the first SkinnedMeshRenderer in the children is tinted; reading .material gives
        // that renderer its own material copy, so the tint stays on this racer.
        firstRenderer.material.color = characterColor;

        // Partikel anschalten, color setzen, alle anderen ausschalten
        starParticel.SetActive( particel == StyleSingleton.Particel.STAR );
        // Each particle is active only when it matches particel, so at most one is on, yet every
        // particle except the rich one is recoloured either way.
        starParticel.GetComponent<Renderer>().material.SetColor( PARTICEL_COLOR_KEY, color );
        
        // Ring Partikel
        ringParticel.SetActive( particel == StyleSingleton.Particel.RING );
        ringParticel.GetComponent<Renderer>().material.SetColor( PARTICEL_COLOR_KEY, color );
        
        circleParticel.SetActive( particel == StyleSingleton.Particel.CIRCLE );
        circleParticel.GetComponent<Renderer>().material.SetColor( PARTICEL_COLOR_KEY, color );
        
        // Rich Partikel
        richParticel.SetActive( particel == StyleSingleton.Particel.RICH );

        // Waehle den richtigen spur renderer
        // 1
        trail1.SetActive( trail == StyleSingleton.Trail.TRAIL1 );
        // Trails follow the same rule: only the matching one is active, and all three take the
        // colour.
        trail1.GetComponent<TrailRenderer>().material.SetColor( TRAIL_COLOR_KEY, color );

        // 2
        trail2.SetActive( trail == StyleSingleton.Trail.TRAIL2 );
        trail2.GetComponent<TrailRenderer>().material.SetColor( TRAIL_COLOR_KEY, color );
        
        // 3
        trail3.SetActive( trail == StyleSingleton.Trail.TRAIL3 );
        trail3.GetComponent<TrailRenderer>().material.SetColor( TRAIL_COLOR_KEY, color );
    }
}
