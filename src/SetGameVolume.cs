/*
 * Sets an AudioSource's volume every frame from the NConfigManager music or effect setting, or to
 * zero when that channel is muted. The source's own volume at first access is stored once as the
 * base, so that level acts as the maximum the setting scales.
 */
using UnityEngine;

public class SetGameVolume : MonoBehaviour 
{
    private AudioSource Source
    {
        get
        {
            // With no AudioSource present, the lookup repeats on every access and SetVolume does
            // nothing.
            if (m_Source == null)
            {
                m_Source = GetComponent<AudioSource>();
                if (m_Source != null)
                {
                    OriginVolume = m_Source.volume;
                }
             }

            return m_Source;
        }
    }
    private float OriginVolume { get; set; }

    public bool m_IsMusic = false;
    protected AudioSource m_Source = null;

	// Use this for initialization
	void Start ()
    {
        SetVolume();
	}
	
	// Update is called once per frame
	void Update ()
    {
        SetVolume();
    }

    void SetVolume()
    {
        if (Source == null) { return; }

        float vol = 1f;
        if (m_IsMusic)
            vol = NConfigManager.MuteMusic ? 0.0f : NConfigManager.VolumeMusic;
        else
            vol = NConfigManager.MuteEffect ? 0.0f : NConfigManager.VolumeEffect;

        Source.volume = OriginVolume * vol;
    }
}
