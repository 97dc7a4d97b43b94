using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(RespectGameSFXVolume))]
public class LeverBalanceClickAudio : MonoBehaviour
{
    [SerializeField] AnimationCurve m_pitchCurve;
    [SerializeField] AnimationCurve m_volumeCurve;

    float m_prevRotation;
    RespectGameSFXVolume m_sfxVolume;

    // Use this for initialization
    void Start()
    {
        m_prevRotation = transform.eulerAngles.z;
        m_sfxVolume = GetComponent<RespectGameSFXVolume>();
    }

    // Update is called once per frame
    void Update()
    {
        float rotation = transform.eulerAngles.z;
        // Wrapped to -180..180, so crossing 0 degrees gives a small step rather than about 358.
        float deltaRotation = Mathf.Repeat(rotation - m_prevRotation + 180f, 360f) - 180f;

        // Both curves take the signed change in degrees per frame, so their input grows with frame
        // time as well as swing speed.
        audio.pitch = m_pitchCurve.Evaluate(deltaRotation);
        m_sfxVolume.m_volumeMultiplier = m_volumeCurve.Evaluate(deltaRotation);

        m_prevRotation = rotation;
    }
}
