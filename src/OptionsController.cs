/*
 * Mirrors saved graphics preferences onto an options menu and writes the player's changes back.
 * Each toggle is a checkbox sprite whose GameObject active state is the setting itself, so reading
 * and toggling a preference both go through activeSelf. Init loads stored values into the
 * checkboxes and particle slider; ButtonClicked flips one checkbox, stores it, asks
 * FeatureControlBase to reapply settings and flushes the preferences. Button receivers are
 * registered once, on the Start call, while later re-enables of the menu only reload the values.
 */
using UnityEngine;


public class OptionsController : MonoBehaviour, IGenericButton
{

    public GenericButtonInterface[] gbis;
    public UISprite shadowsCheckbox;
    public UISprite lightEffectsCheckbox;
    public UISprite postEffectsCheckbox;
    public UISprite environmentEffectsCheckbox;
    public UISprite extraEffectsCheckbox;
    public GameObject menuRoot;
    public UISlider particleSLider;
    public AudioSource aSource;

    /// <summary>
    /// Set after the first Init so that OnEnable, which Unity runs before Start on first
    /// activation, skips that early call, and later re-enables reload values without registering
    /// again.
    /// </summary>
    private bool onStartCalled = false;
    void Start()
    {
        Init();
        onStartCalled = true;
    }

    // Use this for initialization
    private void Init()
    {
        // Registration happens only on the Start call; repeating it on each re-enable could add
        // this receiver more than once.
        if (!onStartCalled) {
        for (int i = 0; i < gbis.Length; i++) {
            gbis [i].RegisterReceiver (this);
        }
        }
        // An active checkbox sprite means the stored setting is on; ButtonClicked reads it back
        // through activeSelf.
        if (PolyPrefs.GetBool("feature-shadows"))
        {
            shadowsCheckbox.gameObject.SetActive(true);
        }
        else
        {
            shadowsCheckbox.gameObject.SetActive(false);
        }

        if (PolyPrefs.GetBool("feature-lighting_effects"))
        {
            lightEffectsCheckbox.gameObject.SetActive(true);
        }
        else
        {
            lightEffectsCheckbox.gameObject.SetActive(false);
        }

        if (PolyPrefs.GetBool("feature-environmental"))
        {
            environmentEffectsCheckbox.gameObject.SetActive(true);
        }
        else
        {
            environmentEffectsCheckbox.gameObject.SetActive(false);
        }

        if (PolyPrefs.GetBool("feature-post_effects"))
        {
            postEffectsCheckbox.gameObject.SetActive(true);
        }
        else
        {
            postEffectsCheckbox.gameObject.SetActive(false);
        }

        if (PolyPrefs.GetBool("feature-extra_effects"))
        {
            extraEffectsCheckbox.gameObject.SetActive(true);
        }
        else
        {
            extraEffectsCheckbox.gameObject.SetActive(false);
        }
        // The stored count is clamped into the slider's 0 to 1 range, so a saved 1.4 shows as 1
        // and -0.2 as 0.
        float particlesetting = 0f;

        particlesetting = PolyPrefs.GetFloat("feature-particle_count");
        if (particlesetting < 0f)
        {
            particlesetting = 0f;
        }
        else if (particlesetting > 1f)
        {
            particlesetting = 1f;
        }
        particleSLider.value = particlesetting;
        particleSLider.ForceUpdate();
    }

    /// <summary>
    /// Button values map onto preference keys spelled differently: "post-effects" writes
    /// "feature-post_effects" and "extra-effects" writes "feature-extra_effects". The click sound,
    /// ReInit and Flush run for every button, including "close" and unmatched values.
    /// </summary>
    public void ButtonClicked(GenericButtonInterface gbi)
    {
        aSource.Play();
        if (gbi.strValue == "shadows")
        {
            // Toggling the sprite first means activeSelf on the next line already holds the new
            // value to save.
            shadowsCheckbox.gameObject.SetActive(!shadowsCheckbox.gameObject.activeSelf);
            PolyPrefs.SetBool("feature-shadows", shadowsCheckbox.gameObject.activeSelf);
        }
        else if (gbi.strValue == "lighting_effects")
        {
            lightEffectsCheckbox.gameObject.SetActive(!lightEffectsCheckbox.gameObject.activeSelf);
            PolyPrefs.SetBool("feature-lighting_effects", lightEffectsCheckbox.gameObject.activeSelf);
        }
        else if (gbi.strValue == "environmental")
        {
            environmentEffectsCheckbox.gameObject.SetActive(!environmentEffectsCheckbox.gameObject.activeSelf);
            PolyPrefs.SetBool("feature-environmental", environmentEffectsCheckbox.gameObject.activeSelf);
        }
        else if (gbi.strValue == "post-effects")
        {
            postEffectsCheckbox.gameObject.SetActive(!postEffectsCheckbox.gameObject.activeSelf);
            PolyPrefs.SetBool("feature-post_effects", postEffectsCheckbox.gameObject.activeSelf);
        }
        else if (gbi.strValue == "extra-effects")
        {
            extraEffectsCheckbox.gameObject.SetActive(!extraEffectsCheckbox.gameObject.activeSelf);
            Debug.Log("VALUE TO SET: " + (extraEffectsCheckbox.gameObject.activeSelf));
            PolyPrefs.SetBool("feature-extra_effects", extraEffectsCheckbox.gameObject.activeSelf);
        }
        else if (gbi.strValue == "close")
        {
            menuRoot.SetActive(false);
        }
        FeatureControlBase.ReInit();
        PolyPrefs.Flush();
    }

    /// <summary>
    /// Clamps the slider value into 0 to 1 and stores it under the key Init reads; unlike
    /// ButtonClicked it calls neither ReInit nor Flush.
    /// </summary>
    public void ParticleSliderChanged() {
        float fval = particleSLider.value;
        if (fval < 0f) {
            fval = 0f;
        } else if (fval > 1f) {
            fval = 1f;
        }
        PolyPrefs.SetFloat ("feature-particle_count", fval);
    }

    public void OnEnable()
    {
        // Before Start has run this does nothing, leaving the first load to Start.
        if (onStartCalled) {
            Debug.Log ("INIT CALLLED");
            Init ();
        }
    }
}
