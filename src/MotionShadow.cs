using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Generic Shadow effect
/// Shadows are pooled
/// </summary>
public class MotionShadow : MonoBehaviour {
	public SpriteRenderer _target = null;
	public Material _material = null;
	public int _count;
	public Color _startColor;
    public Color _endColor;
	public float _duration;
	private List<SpriteRenderer> sprites;
	
	private float interval = 0f;
	private int currentIndex = 0;
	public bool active = false;
	
	// Use this for initialization
	void Start () {
		// Shadows are made once here, all share _material, and start hidden.
		sprites = new List<SpriteRenderer>(_count);
		
		//creates that amount of game objects that share the same 
        //material({shader} and image) for display over the character
		for(int i = 0; i < _count ; i++) {
			GameObject go = new GameObject("ShadowClone" + i);
			go.layer = _target.gameObject.layer;
			SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
			sr.material = _material;
			
			sprites.Add(sr);
			
			go.SetActive(false);
		}
		
		//keeps changing the attributes of the gameobjects
        //shader position, transparency
		InvokeRepeating("Swap", 0, _duration / _count);
	}

	void Swap() {
		if (!active)
			return;
		// The next pooled shadow takes the target's place and sprite, then fades out and hides.
		SpriteRenderer s = sprites[currentIndex];
		currentIndex = (currentIndex + 1) % sprites.Count;
		DOTween.Kill(s);
		s.transform.position = _target.transform.position;
		s.transform.rotation = _target.transform.rotation;
		s.transform.localScale = _target.transform.lossyScale;
		s.sprite = _target.sprite;
		s.color = _startColor;
		s.gameObject.SetActive(true);
		DOTween.Sequence().Append(s.DOColor(_endColor, _duration)).AppendCallback(() => Remove(s)).SetId(s);
	}

	void Remove(SpriteRenderer s) {
		s.gameObject.SetActive(false);
	}
}
