/*
 * Builds and drives a rig of directional lights parented under this singleton's transform.
 * SetSunByType lazily creates each light once: the sun, two room lights, the bottom light and the
 * left, right, front and back fill lights. It then hands a per-mode preset to SetLight, which
 * rotates the sun, sets its intensity and shadow strength, retargets the first room light's
 * culling mask and toggles the fill lights. Every frame, Update re-yaws the left, right, sun,
 * front and back lights to follow the main camera while keeping each light's own pitch. Until
 * SetSunByType has run, all of those references are null and Update skips them.
 */
using UnityEngine;
using DevelopEngine;

public class LightController : MonoSingleton<LightController> {
    /// <summary>
    /// Sun yaw in degrees, used at creation and by the Plane and Roam presets.
    /// </summary>
    private float defaultRotation = -127f;
    private GameObject sun;
    private Vector3 sunPoint;
    private bool allowCloseBol;
    private GameObject roomLight;
    private GameObject roomLight2;
    private GameObject frontLight;
    private GameObject leftLight;
    private GameObject rightLight;
    private LightController.StatusLight currentState;
    private GameObject buttomLight;
    /// <summary>
    /// Base bottom-light intensity, also restored by OffAndOnSpotLight when the light is switched
    /// on.
    /// </summary>
    private float buttomLightIntensity = 0.45f;
    private Light btmlight;
    private Light sunLight;
    private float sunValue = 0.6f;
    private float sunShadowValue = 0.7f;
    /// <summary>
    /// Added to the bottom, left, right and front intensities at creation; at its default of 0 the
    /// front light gets 1 + 0 = 1.
    /// </summary>
    private float iosLighValue;
    private Light roomLighting;
    private GameObject backLight;
    public float value = 45f;

    /// <summary>
    /// Read every frame in Update to set the front light's active state, so it overrides the on/off
    /// choice SetLight makes for that light.
    /// </summary>
    public bool openFron = true;

    public enum StatusLight
    {
        Plane,
        Roam,
        DrawCube
    }

    private void Awake()
    {
    }

    public void SetSunByType(LightController.StatusLight statusLight)
    {
        this.currentState = statusLight;
        // Each light is built only when its reference is null, so repeated calls reuse the rig and
        // only reapply the mode preset below, which overwrites the sun's initial intensity and
        // rotation.
        if (this.sun == null)
        {
            this.sun = new GameObject("Sun");
            this.sun.transform.parent = base.transform;
            this.sunLight = this.sun.AddComponent<Light>();
            this.sunLight.intensity = this.sunValue;
            this.sunLight.shadows = LightShadows.Soft;
            this.sunLight.shadowStrength = this.sunShadowValue;
            this.sunLight.type = LightType.Directional;
            this.sunLight.shadowNormalBias = 1f;
            // -1 sets every bit, so the sun lights all layers.
            this.sunLight.cullingMask = -1;
            this.sun.transform.position = Vector3.zero;
            this.sun.transform.rotation = Quaternion.Euler(new Vector3(60f, this.defaultRotation, 0f));
        }
        if (this.roomLight == null)
        {
            this.roomLight = new GameObject("RoomLight");
            this.roomLight.transform.parent = base.transform;
            this.roomLighting = this.roomLight.AddComponent<Light>();
            this.roomLighting.intensity = 0.25f;
            this.roomLighting.shadows = LightShadows.Soft;
            this.roomLighting.shadowStrength = 1f;
            this.roomLighting.type = LightType.Directional;
            // Each layer index n contributes bit 1 << n; SetLight later replaces this mask with
            // the mode's own mask.
            this.roomLighting.cullingMask = (1 << SceneInfo.dragLayer | 1 << SceneInfo.floorLayer | 1 << SceneInfo.wallLayer);
            this.roomLight.transform.position = Vector3.zero;
            // Pitch 90 aims the light straight down.
            this.roomLight.transform.rotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
        }
        if (this.roomLight2 == null)
        {
            this.roomLight2 = new GameObject("roomLight2");
            this.roomLight2.transform.parent = base.transform;
            Light roomLighting2 = this.roomLight2.AddComponent<Light>();
            roomLighting2.intensity = 0.45f;
            roomLighting2.shadows = LightShadows.None;
            roomLighting2.type = LightType.Directional;
            roomLighting2.cullingMask = (1 << SceneInfo.floorLayer | 1 << SceneInfo.wallLayer);
            this.roomLight2.transform.position = Vector3.zero;
            this.roomLight2.transform.rotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
        }
        if (this.buttomLight == null)
        {
            this.buttomLight = new GameObject("ButtomLight");
            this.buttomLight.transform.parent = base.transform;
            this.btmlight = this.buttomLight.AddComponent<Light>();
            this.btmlight.intensity = this.buttomLightIntensity + this.iosLighValue;
            this.btmlight.type = LightType.Directional;
            this.btmlight.cullingMask = (1 << SceneInfo.ceilingLayer);
            this.buttomLight.transform.position = Vector3.zero;
            // Pitch -90 aims it straight up, which suits its ceiling-only culling mask.
            this.buttomLight.transform.rotation = Quaternion.Euler(new Vector3(-90f, 0f, 0f));
        }
        if (this.leftLight == null)
        {
            this.leftLight = new GameObject("LeftLight");
            this.leftLight.transform.parent = base.transform;
            Light leftLighting = this.leftLight.AddComponent<Light>();
            leftLighting.intensity = 0.9f + this.iosLighValue;
            leftLighting.type = LightType.Directional;
            // Bit 0 is Unity's Default layer, so the fill lights hit dragged objects plus
            // Default-layer objects.
            leftLighting.cullingMask = (1 << SceneInfo.dragLayer | 1);
            this.leftLight.transform.position = Vector3.zero;
            this.leftLight.transform.rotation = Quaternion.Euler(new Vector3(20f, 45f, 0f));
        }
        if (this.rightLight == null)
        {
            this.rightLight = new GameObject("RightLight");
            this.rightLight.transform.parent = base.transform;
            Light rightLighting = this.rightLight.AddComponent<Light>();
            rightLighting.intensity = 0.5f + this.iosLighValue;
            rightLighting.type = LightType.Directional;
            rightLighting.cullingMask = (1 << SceneInfo.dragLayer | 1);
            this.rightLight.transform.position = Vector3.zero;
            this.rightLight.transform.rotation = Quaternion.Euler(new Vector3(15f, 90f, 0f));
        }
        if (this.frontLight == null)
        {
            this.frontLight = new GameObject("FrontLight");
            this.frontLight.transform.parent = base.transform;
            Light frontLighting = this.frontLight.AddComponent<Light>();
            frontLighting.intensity = 1f + this.iosLighValue;
            frontLighting.type = LightType.Directional;
            frontLighting.cullingMask = (1 << SceneInfo.dragLayer | 1);
            this.frontLight.transform.position = Vector3.zero;
            this.frontLight.transform.rotation = Quaternion.Euler(new Vector3(33f, 90f, 0f));
        }
        if (this.backLight == null)
        {
            this.backLight = new GameObject("BackLight");
            this.backLight.transform.parent = base.transform;
            Light backLighting = this.backLight.AddComponent<Light>();
            backLighting.intensity = 0.6f;
            backLighting.type = LightType.Directional;
            backLighting.cullingMask = (1 << SceneInfo.dragLayer | 1);
            this.backLight.transform.position = Vector3.zero;
            this.backLight.transform.rotation = Quaternion.Euler(new Vector3(28f, 90f, 0f));
        }
        // Plane lights only walls through the room light and switches the fill lights off; Roam
        // uses the 0.6 sun with 0.7 shadows and the fill lights on; DrawCube passes mask 0, so the
        // room light lights nothing.
        int cullingMask = 0;
        switch (statusLight)
        {
            case LightController.StatusLight.Plane:
                cullingMask = 1 << SceneInfo.wallLayer;
                this.SetLight(1f, false, 50f, this.defaultRotation, cullingMask, 0f);
                break;
            case LightController.StatusLight.Roam:
                cullingMask = ((1 << SceneInfo.dragLayer | 1 << SceneInfo.floorLayer | 1 << SceneInfo.wallLayer));
                this.SetLight(this.sunValue, true, 60f, this.defaultRotation, cullingMask, 0.7f);
                break;
            case LightController.StatusLight.DrawCube:
                this.SetLight(1f, false, 90f, -30f, 0, 0.7f);
                break;
        }
    }


    /// <summary>
    /// Assumes this.sun already exists, because its transform is used without a null check; only
    /// SetSunByType calls it, after creating the sun.
    /// </summary>
    private void SetLight(float sunValue, bool openLightBol, float sunRotationX, float sunRotationY, int cullingMask = 0, float shadowsValue = 0.7f)
    {
        // While a main camera exists, Update replaces this yaw on the next frame with the camera
        // yaw plus 160, so in practice only the pitch persists.
        this.sun.transform.rotation = Quaternion.Euler(sunRotationX, sunRotationY, 0f);
        if (this.sunLight != null)
        {
            this.sunLight.intensity = sunValue;
            this.sunLight.shadowStrength = shadowsValue;
        }
        if (this.roomLighting != null)
        {
            this.roomLighting.cullingMask = cullingMask;
        }
        // The first room light and the bottom light are never toggled here; only the four fill
        // lights and roomLight2 follow openLightBol.
        if (this.leftLight != null)
        {
            this.leftLight.SetActive(openLightBol);
        }
        if (this.rightLight != null)
        {
            this.rightLight.SetActive(openLightBol);
        }
        if (this.frontLight != null)
        {
            this.frontLight.SetActive(openLightBol);
        }
        if (this.roomLight2 != null)
        {
            this.roomLight2.SetActive(openLightBol);
        }
        if (this.backLight != null)
        {
            this.backLight.SetActive(openLightBol);
        }
    }

    /// <summary>
    /// On aims the bottom light up at the ceiling at its base intensity, without the iosLighValue
    /// offset added at creation; off aims it down at walls at a fixed 0.6.
    /// </summary>
    private void OffAndOnSpotLight(bool onBool)
    {
        // Unity's bool conversion is false for a destroyed Light as well as for null.
        if (this.btmlight)
        {
            if (onBool)
            {
                this.btmlight.intensity = this.buttomLightIntensity;
                this.buttomLight.transform.rotation = Quaternion.Euler(new Vector3(-90f, 0f, 0f));
                this.btmlight.cullingMask = (1 << SceneInfo.ceilingLayer);
            }
            else
            {
                this.btmlight.intensity = 0.6f;
                this.buttomLight.transform.rotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
                this.btmlight.cullingMask = (1 << SceneInfo.wallLayer);
            }
        }
    }

    private void Update()
    {
        if (Camera.main != null)
        {
            if (this.leftLight != null)
            {
                // The light copies the camera's yaw and roll, offset by -112 degrees, but keeps
                // its own pitch; with the camera at yaw 30, the light's yaw becomes -82, which
                // Unity reports as 278.
                Vector3 leftAngles = Camera.main.transform.localEulerAngles;
                leftAngles.y -= 112f;
                leftAngles.x = this.leftLight.transform.localEulerAngles.x;
                this.leftLight.transform.localEulerAngles = leftAngles;
            }
            if (this.rightLight != null)
            {
                Vector3 rightAngles = Camera.main.transform.localEulerAngles;
                // Right light sits 83 degrees clockwise of the camera yaw, keeping its own pitch
                // and taking the camera's roll.
                rightAngles.y += 83f;
                rightAngles.x = this.rightLight.transform.localEulerAngles.x;
                this.rightLight.transform.localEulerAngles = rightAngles;
            }
            if (this.sun != null)
            {
                // The sun keeps its own pitch and roll and only its yaw follows the camera; camera
                // yaw 10 gives a sun yaw of 170.
                Vector3 sunAngles = Camera.main.transform.localEulerAngles;
                sunAngles.x = this.sun.transform.localEulerAngles.x;
                sunAngles.z = this.sun.transform.localEulerAngles.z;
                sunAngles.y += 160f;
                this.sun.transform.localEulerAngles = sunAngles;
            }


            if (this.frontLight != null)
            {
                Vector3 frontAngles = Camera.main.transform.localEulerAngles;
                frontAngles.x = this.frontLight.transform.localEulerAngles.x;
                frontAngles.z = this.frontLight.transform.localEulerAngles.z;
                // An offset of 0 keeps the front light's yaw equal to the camera's.
                frontAngles.y += 0f;
                this.frontLight.transform.localEulerAngles = frontAngles;
                this.frontLight.SetActive(openFron);
            }
            if (this.backLight != null)
            {
                Vector3 backAngles = Camera.main.transform.localEulerAngles;
                backAngles.x = this.backLight.transform.localEulerAngles.x;
                backAngles.z = this.backLight.transform.localEulerAngles.z;
                // Facing 180 degrees from the camera yaw makes this light shine toward the
                // viewer's side of objects.
                backAngles.y += 180f;
                this.backLight.transform.localEulerAngles = backAngles;
            }
           
        }
    }
}
