using UnityEngine;

public class Effect : MonoBehaviour
{
    bool animationStarted;
    Animator anim;
    public string _soundEffect = string.Empty;

    protected virtual void Awake()
    {
        // Cached once so Update can poll layer 0 each frame.
        anim = GetComponent<Animator>();
    }

    protected virtual void Start()
    {
        // An empty name leaves the effect silent.
        if(_soundEffect != string.Empty)
            AudioController.Play(_soundEffect, transform);
    }

    protected virtual void Update()
    {
        // normalizedTime reaches 1 once the current layer 0 state has played through.
        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
        {
            End();
            return;
        }
        
    }

    public void End()
    {
        // Public, so other code can end the effect early.
        ObjectPoolController.Destroy(gameObject);
    }
}
