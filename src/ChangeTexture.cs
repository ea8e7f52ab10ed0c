/*
 * Shows a replacement texture on a UITexture when pressed and puts the previous texture back after
 * 1.5 seconds, with Update counting the elapsed time.
 */
using UnityEngine;

public class ChangeTexture : MonoBehaviour {
    public UnityEngine.Texture ChangeTex;
    public UITexture TargetTex;

    private bool m_bIsChange = false;
    private float m_fCurTimer = 0.0f;
    private UnityEngine.Texture m_pPrevTex;

	public void OnPress() {
        // Presses during an active swap, or while the component is disabled, are ignored, so the
        // saved previous texture is never overwritten by the replacement.
        if (m_bIsChange || !enabled) return;

        m_bIsChange = true;
        if(TargetTex != null && ChangeTex != null) {
            m_pPrevTex = TargetTex.mainTexture;
            TargetTex.mainTexture = ChangeTex;
        }
    }

    void Update() {
        if(m_bIsChange) {            
            m_fCurTimer += Time.deltaTime;
            if(m_fCurTimer > 1.5f) {
                m_fCurTimer = 0;
                m_bIsChange = false;
                if (TargetTex != null && ChangeTex != null) {
                    TargetTex.mainTexture = m_pPrevTex;
                }
            }
        }
    }
}
