/*
 * A UI Graphic that feeds a mask texture, its color and an inverted fade value into its material,
 * through the shader properties _MaskTex, _Color and _Range. It implements BaseFadeSetting, so
 * FadeController drives it by writing Range.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeSetting : Graphic, BaseFadeSetting
{
    [SerializeField]
    [Tooltip("フェードに使用するマスク画像を設定してください。")]
    private Texture maskTexture;
    public Texture MaskTexture
    {
        get
        {
            return maskTexture;
        }
        set
        {
            maskTexture = value;
        }
    }

    [SerializeField]
    [Range(0.0f, 1.0f)]
    [Tooltip("フェード値を設定してください。")]
    private float fadeRange;
    public float FadeRange
    {
        get
        {
            return fadeRange;
        }
        set
        {
            fadeRange = value;
        }
    }

    public float Range
    {
        get
        {
            return FadeRange;
        }
        set
        {
            FadeRange = value;
            // Every Range write goes to the material at once.
            UpdateFade( FadeRange );
        }
    }

	// Use this for initialization
    protected override void Start()
    {
        base.Start();
        UpdateTexture( MaskTexture );
	}

    private void UpdateFade( float _range )
    {
        enabled = true;

        // The shader gets the inverse: a Range of 0.25 becomes a _Range of 0.75.
        material.SetFloat( "_Range" , 1f-_range );

        // The component is enabled first so any positive Range is drawn. At 0 or below the Graphic
        // is switched off, so a finished FadeOut leaves nothing drawn.
        if( _range <= 0f ) {
                enabled = false;
        }
    }

    private void UpdateTexture( Texture _texture )
    {
        material.SetTexture( "_MaskTex", _texture );
        material.SetColor( "_Color", color );
    }

    public void SetFadeColor( Color _color )
    {
        if( color == _color ) return;
        color = _color;
        // Mirrored into the material because UpdateTexture set _Color only once, at Start. The
        // equality check skips redundant writes.
        material.SetColor( "_Color", color );
    }
}
