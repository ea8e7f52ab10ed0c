/*
 * Serves as the base for popup scripts. SetParentScript stores the PopupController, its sound
 * manager and an optional close callback. Close then runs that callback, PopupDispose and Destroy,
 * in that order.
 */
using UnityEngine;
using System.Collections;
using System;
public class TorsatoBasePopup : MonoBehaviour
{
    public Action CloseCallback;

    protected PopupController m_pParentScript;
    protected Torsato.Lib.SoundManager m_pSoundMng;

    public void SetParentScript(PopupController parentScript, Action closeCallback = null)
    {
        m_pParentScript = parentScript;
        m_pSoundMng = parentScript.SoundMng;
        CloseCallback = closeCallback;
    }

    public virtual void Initialize(Hashtable args)
    {

    }

    public virtual void PopupDispose()
    {

    }

    public virtual void Close()
    {
        if (CloseCallback != null)
        {
            CloseCallback();
        }
        // Subclasses release their own resources here before the GameObject is destroyed.
        PopupDispose();
        Destroy(this.gameObject);
    }
}
