/*
 * Scales and positions an NGUI widget or panel so that a layout built for a 1080x1920 reference
 * screen fits the current screen. Awake runs Adjust once, and Update runs it again whenever the
 * effective screen size changes. Adjust first records the widget's unscaled size. ReScale then
 * either resizes the widget or panel (Pixel) or sets the transform's localScale (Ratio). Finally,
 * if positionUsed is set, RePosition anchors the object's pivot to a point on its parent or on the
 * screen. UpdateOffset inverts RePosition, and the static scale properties are shared by every
 * instance.
 */
using UnityEngine;

public struct SelfAdaptionParam
{
    /// <summary>
    /// Takes the Vector2 Offset with z set to 0; AdjustSelfAdaptionParam drops z when copying it
    /// back.
    /// </summary>
    public Vector3 vOffset;
    public SelfAdaption.OriginPosition selfPivot;
    public SelfAdaption.OriginPosition originPosition;

    public void Init(SelfAdaption selfAdaption)
	{
		vOffset = selfAdaption.Offset;
		selfPivot = selfAdaption.selfPivot;
		originPosition = selfAdaption.originPosition;
	}
}


public partial class SelfAdaption : MonoBehaviour
{
    public const float GameUI_UI_STAND_WIN_WIDTH = 1080;
    public const float GameUI_UI_STAND_WIN_HEIGHT = 1920;

    private UIWidget _widget;
    private UIPanel _panel;

    private Vector2 mVectorOrigin;

	public ScaleType positionScaleType;
	public bool positionScaleBaseOnScale;
	public bool positionUsed;
	[HideInInspector]
	public Vector2Delegate afterAdjust;

	/// <summary>
	/// When above zero, replaces the real screen width (forceHeight does the same for height) in
	/// every scale and anchor calculation.
	/// </summary>
	public static float forceWidth = 0;
	public static float forceHeight = 0;

	/// <summary>
	/// Set by the first Adjust, so that reading displaySize before Awake does not lead to a second
	/// initial adjustment.
	/// </summary>
	private bool IsAdjusted = false;
	private Vector2 m_ScreenSize;

	public ScaleObject scaleObject = ScaleObject.Ratio;
	public ScaleType scaleType = ScaleType.BaseOnMinOfWH;

	public OriginPosition selfPivot = OriginPosition.MidCenter;
	public OriginPosition originPosition = OriginPosition.MidCenter;
	public Vector2 Offset = new Vector2(0, 0);

	public static float uiScaleX{
		get{
			return screenWidth / GameUI_UI_STAND_WIN_WIDTH;
		}
	}

	public static float uiScaleY{
		get{
			return screenHeight / GameUI_UI_STAND_WIN_HEIGHT;
		}
	}

	/// <summary>
	/// For a 1080x2400 screen, uiScaleX is 1 and uiScaleY is 1.25, so the min is 1 and the max is
	/// 1.25.
	/// </summary>
	public static float uiScaleMin{
		get{
			return uiScaleX < uiScaleY ? uiScaleX : uiScaleY;
		}
	}

	public static float uiScaleMax{
		get{
			return uiScaleX > uiScaleY ? uiScaleX : uiScaleY;
		}
	}

	/// <summary>
	/// Every case except Both uses one factor on both axes, which keeps the aspect ratio; an
	/// unlisted value means no scaling.
	/// </summary>
	public Vector2 uiScale{
		get{
			switch (scaleType) {
			case ScaleType.Original:
				return new Vector2(1, 1);
			case ScaleType.BaseOnHeight:
				return new Vector2(uiScaleY, uiScaleY);
			case ScaleType.BaseOnWidth:
				return new Vector2(uiScaleX, uiScaleX);
			case ScaleType.BaseOnMinOfWH:
				return new Vector2(uiScaleMin, uiScaleMin);
			case ScaleType.BaseOnMaxOfWH:
				return new Vector2(uiScaleMax, uiScaleMax);
			case ScaleType.Both:
				return new Vector2(uiScaleX, uiScaleY);
			}
			return new Vector2(1, 1);
		}
	}

	/// <summary>
	/// Forces the first Adjust when read early, so originalSize times uiScale reflects the current
	/// screen.
	/// </summary>
	public Vector2 displaySize {
		get {
			if (!IsAdjusted) {
				Awake ();
			} 
			return Vector2.Scale (originalSize, uiScale);
		}
	}
	
	/// <summary>
	/// A UIWidget on the same object wins; otherwise the UIPanel clip-region width is used, and 0
	/// when neither exists.
	/// </summary>
	public int width {
		get {
			if (widget != null) {
				return widget.width;
			} else if (panel != null) {
				return (int)panel.baseClipRegion.z;
			}
			return 0;
		}
		set {
			if (widget != null) {
				widget.width = value;
			} else if (panel != null) {
				// Keeps the clip-region x in proportion: x 100 with width 200, set to width 400,
				// gives x 200.
				panel.baseClipRegion = new Vector4(panel.baseClipRegion.x*value/panel.baseClipRegion.z, panel.baseClipRegion.y, value, panel.baseClipRegion.w);
			}
		}
	}
	
	public int height {
		get {
			if (widget != null) {
				return widget.height;
			} else if (panel != null) {
				return (int)panel.baseClipRegion.w;
			}
			return 0;
		}
		set {
			if (widget != null) {
				widget.height = value;
			} else if (panel != null) {
				panel.baseClipRegion = new Vector4(panel.baseClipRegion.x, panel.baseClipRegion.y*value/panel.baseClipRegion.w, panel.baseClipRegion.z, value);
			}
		}
	}
	
	/// <summary>
	/// The component is cached once found; while it is missing, it is looked up again on every
	/// access.
	/// </summary>
	private UIWidget widget {
		get {
			return _widget ?? (_widget = GetComponent<UIWidget>());
		}
	}
	
	private UIPanel panel {
		get {
			return _panel ?? (_panel = GetComponent<UIPanel>());
		}
	}
	
	/// <summary>
	/// Size before screen scaling. In Ratio mode, scaling goes through the transform, so the
	/// current size is used. In Pixel mode, ReScale has overwritten the widget size, so the copy
	/// taken by the first Adjust is returned, and a panel's current size is divided back by uiScale
	/// and rounded.
	/// </summary>
	public Vector2 originalSize {
		get {
			if(scaleObject == ScaleObject.Ratio){
				if (widget != null) {
					return new Vector2(widget.width, widget.height);
				} else if (panel != null) {
					return new Vector2( panel.width, panel.height );
				}
			}else {
				if (widget != null) {
					return mVectorOrigin;
				} else if (panel != null) {
					return new Vector2(Mathf.RoundToInt(panel.width / uiScale.x),Mathf.RoundToInt( panel.height / uiScale.y));
				}
			}
			
			return Vector2.zero;
		}
		
	}
	
	public static Vector2 screenSize{
		get{
			return new Vector2(screenWidth, screenHeight);
		}
	}
	public static float screenWidth{
		get{
			return forceWidth > 0 ? forceWidth : NGUITools.screenSize.x;
		}
	}
	public static float screenHeight{
		get{
			return forceHeight > 0 ? forceHeight : NGUITools.screenSize.y;
		}
	}
	
	void Awake ()
	{
		if (!IsAdjusted) {
			Adjust ();
			m_ScreenSize = screenSize;
		}
	}
	
	/// <summary>
	/// Re-runs the full adjustment when the window resizes or forceWidth/forceHeight change.
	/// </summary>
	void Update ()
	{
		if (m_ScreenSize != screenSize) {
			Adjust ();
			m_ScreenSize = screenSize;
		}
	}
	
	public void Adjust ()
	{
		// Must come before ReScale, because in Pixel mode ReScale overwrites the widget size and
		// later rescales start from this copy. It is taken only once, unless the widget is 0x0.
		if (mVectorOrigin == Vector2.zero && widget != null) {
			mVectorOrigin = new Vector2(widget.width, widget.height);
		}
		IsAdjusted = true;
		ReScale ();
		if (positionUsed) {
			RePosition ();
		}
		// In Ratio mode the size passed here is the unscaled size, since only localScale changed.
		if (afterAdjust != null) {
			afterAdjust (new Vector2 (width, height));
		}
	}
	
	/// <summary>
	/// Puts the selfPivot point on the parent's originPosition point, plus Offset. Example: with no
	/// parent on a 1080x1920 screen and TopLeft for both, the anchor is (-540, 960). A 200x100
	/// object centred on (0, 0) has its TopLeft at (-100, 50), which gives (-440, 910) plus Offset.
	/// </summary>
	public void RePosition ()
	{
		Vector2 vParentPos = GetRealPosition(transform.parent, originPosition);
        Vector2 vSelfPos = GetRealPosition(transform, selfPivot);
		
        var newPos = transform.localPosition;
		Vector2 localScale = uiScale;
		SelfAdaption tmpParentSelfAdaption = null;
		if(transform.parent != null){
			tmpParentSelfAdaption = transform.parent.GetComponent<SelfAdaption>();
		}
		
		// A parent in Ratio mode already scales this local space through its localScale, so Offset
		// is used unscaled. Otherwise Offset is scaled by uiScale, or by positionScaleType when
		// positionScaleBaseOnScale is set.
		if(tmpParentSelfAdaption != null && tmpParentSelfAdaption.scaleObject == ScaleObject.Ratio){
			newPos.x = (vParentPos.x - vSelfPos.x) + Offset.x;
        	newPos.y = (vParentPos.y - vSelfPos.y) + Offset.y;
		}else{
			if(positionScaleBaseOnScale){
				switch(positionScaleType){
				case ScaleType.BaseOnHeight:
					localScale = Vector2.one * uiScaleY;
					break;
				case ScaleType.BaseOnMaxOfWH:
					localScale = Vector2.one * uiScaleMax;
					break;
				case ScaleType.BaseOnMinOfWH:
					localScale = Vector2.one * uiScaleMin;
					break;
				case ScaleType.BaseOnWidth:
					localScale = Vector2.one * uiScaleX;
					break;
				case ScaleType.Both:
					localScale = new Vector2(uiScaleX, uiScaleY);
					break;
				case ScaleType.Original:
					localScale = Vector2.one; 
					break;
				}
			}
			newPos.x = (vParentPos.x - vSelfPos.x) + Offset.x * localScale.x;
			newPos.y = (vParentPos.y - vSelfPos.y) + Offset.y * localScale.y;
		}
		
				
        transform.localPosition = newPos;
    }
	
	/// <summary>
	/// Returns the named point of a box with y up, built from the centre and size
	/// GetObjectRelativeData gives; a null transform means the whole screen centred on the origin.
	/// </summary>
	Vector2 GetRealPosition(Transform trans, OriginPosition positionType)
	{
		Vector2 vResult;
		Vector2 vCenter;
		int nWidth;
		int nHeight;
		if (trans == null)
		{
			nWidth = (int)screenSize.x;
			nHeight = (int)screenSize.y;
			vCenter = Vector2.zero;
		}
		else
		{
			GetObjectRelativeData(trans, out vCenter, out nWidth, out nHeight);
			// In Ratio mode the widget size excludes this object's localScale, so size and centre
			// are scaled here to match what is drawn.
			if(trans == transform && scaleObject == ScaleObject.Ratio){
				nWidth = (int)(nWidth * uiScale.x);
				nHeight = (int)(nHeight * uiScale.y);
				vCenter.Scale(uiScale);
			}
		}

		switch (positionType) {
		case OriginPosition.TopLeft:
			vResult.x = vCenter.x - nWidth * 0.5f;
			vResult.y = vCenter.y + nHeight * 0.5f;
			break;
		case OriginPosition.TopCenter:
			vResult.x = vCenter.x;
			vResult.y = vCenter.y + nHeight * 0.5f;
			break;
		case OriginPosition.TopRight:
			vResult.x = vCenter.x + nWidth * 0.5f;
			vResult.y = vCenter.y + nHeight * 0.5f;
			break;
		case OriginPosition.MidLeft:
			vResult.x = vCenter.x - nWidth * 0.5f;
			vResult.y = vCenter.y;
			break;
		case OriginPosition.MidCenter:
			vResult.x = vCenter.x;
			vResult.y = vCenter.y;
			break;
		case OriginPosition.MidRight:
			vResult.x = vCenter.x + nWidth * 0.5f;
			vResult.y = vCenter.y;
			break;
		case OriginPosition.BottomLeft:
			vResult.x = vCenter.x - nWidth * 0.5f;
			vResult.y = vCenter.y - nHeight * 0.5f;
			break;
		case OriginPosition.BottomCenter:
			vResult.x = vCenter.x;
			vResult.y = vCenter.y - nHeight * 0.5f;
			break;
		case OriginPosition.BottomRight:
			vResult.x = vCenter.x + nWidth * 0.5f;
			vResult.y = vCenter.y - nHeight * 0.5f;
			break;
		default:
			vResult = new Vector2(0, 0);
			break;
		}
		return vResult;
	}
	
	/// <summary>
	/// Pixel mode truncates to whole pixels, so 200 at scale 0.667 gives 133.
	/// </summary>
	public void ReScale ()
	{
		if(scaleObject == ScaleObject.Pixel){
			width = (int)(originalSize.x * uiScale.x);
			height = (int)(originalSize.y * uiScale.y);
		}else{
			transform.localScale = new Vector3(uiScale.x, uiScale.y, 1);
		}
	}
	
	/// <summary>
	/// Solves RePosition's formula for Offset from the current localPosition, so a later RePosition
	/// keeps a hand-placed object where it is; it divides by the same scale that RePosition
	/// multiplies by.
	/// </summary>
	public void UpdateOffset(){
		Vector2 vParentPos = GetRealPosition(transform.parent, originPosition);
        Vector2 vSelfPos = GetRealPosition(transform, selfPivot);
		
		SelfAdaption tmpParentSelfAdaption = transform.parent != null ? transform.parent.GetComponent<SelfAdaption>() : null;
		if(tmpParentSelfAdaption != null && tmpParentSelfAdaption.scaleObject == ScaleObject.Ratio){
			Offset.x = transform.localPosition.x + vSelfPos.x - vParentPos.x;
			Offset.y = transform.localPosition.y + vSelfPos.y - vParentPos.y;
		}else{
			Vector2 localScale = uiScale;
			if(positionScaleBaseOnScale){
				switch(positionScaleType){
				case ScaleType.BaseOnHeight:
					localScale = Vector2.one * uiScaleY;
					break;
				case ScaleType.BaseOnMaxOfWH:
					localScale = Vector2.one * uiScaleMax;
					break;
				case ScaleType.BaseOnMinOfWH:
					localScale = Vector2.one * uiScaleMin;
					break;
				case ScaleType.BaseOnWidth:
					localScale = Vector2.one * uiScaleX;
					break;
				case ScaleType.Both:
					localScale = new Vector2(uiScaleX, uiScaleY);
					break;
				case ScaleType.Original:
					localScale = Vector2.one; 
					break;
				}
			}
			Offset.x = (transform.localPosition.x + vSelfPos.x - vParentPos.x) / localScale.x;
			Offset.y = (transform.localPosition.y + vSelfPos.y - vParentPos.y) / localScale.y;
		}
	}
	
    public enum ScaleType
    {
        Original,
        BaseOnWidth,
        BaseOnHeight,
        BaseOnMinOfWH,
		BaseOnMaxOfWH,
		Both
    }
	public enum ScaleObject
    {
        Pixel,
        Ratio,
    }
	
	public enum OriginPosition
	{
		TopLeft,
		TopCenter,
		TopRight,
		MidLeft,
		MidCenter,
		MidRight,
		BottomLeft,
		BottomCenter,
		BottomRight
	}
	
	public delegate void Vector2Delegate (Vector2 size);

	/// <summary>
	/// Applies the pivot, anchor and offset, then re-runs the whole adjustment.
	/// </summary>
	public void AdjustSelfAdaptionParam(SelfAdaptionParam param)
	{
		Offset = param.vOffset;
		selfPivot = param.selfPivot;
		originPosition = param.originPosition;

		Adjust();
	}
}
