/*
 * Makes a sprite flicker like fire. At random intervals of 0.05 to 0.2 seconds it picks a new
 * target alpha between 0.5 and 1 and a target scale between 0.8 and 1. Every frame it eases the
 * current values toward those targets, and scale moves seven times faster than alpha. It needs a
 * SpriteRenderer on the same object.
 */
using UnityEngine;

public class FireFlickering : MonoBehaviour {
    private float _alpha = 1f;
    private float _targetAlpha = 1f;
    private SpriteRenderer _sprite;
    private Transform _transform;
    /// <summary>
    /// _alphaChangeRate starts at 0, so the first Update picks targets straight away.
    /// </summary>
    private float _alphaChangeTime;
    private float _alphaChangeRate;
    private float _targetScale;


    private void Start() {
        _sprite = GetComponent<SpriteRenderer>();
        _transform = transform;
    }


    private void Update() {
        if ((Time.time - _alphaChangeTime) >= _alphaChangeRate) {
            _alphaChangeRate = UnityEngine.Random.Range(0.05f, 0.2f);
            _targetAlpha = 0.75f + UnityEngine.Random.Range(-0.25f, 0.25f);
            _alphaChangeTime = Time.time;
            _targetScale = UnityEngine.Random.Range(0.8f, 1f);
        }

        _alpha = Mathf.Lerp(_alpha, _targetAlpha, Time.deltaTime * 5f);
        _sprite.color = _sprite.color.SetAlpha(_alpha);

        _transform.localScale = Vector3.Lerp(
            _transform.localScale,
            _targetScale * Vector3.one,
            Time.deltaTime * 35f
        );
    }
}
