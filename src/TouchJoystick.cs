using UnityEngine;

public class TouchJoystick : MonoBehaviour {
	
	//UI Sprites
	public bool isDown;
	public UISprite backgroundSprite;
	public UISprite joystickSprite;
	public bool touchPad;
	
	//Joystick values
	private Rect touchZone;
	public Vector2 position;
	public Vector2 delta;
	public Vector2 lastPosition;
	private int lastFingerId = -1;
	private float ratio = 1.0f;
	
	//Tap Timer
	private static float tapTimeDelta = 0.3f;
	public int tapCount;
	
	public bool fullscreen;
	private float tapTimeWindow;
	
	//Internal variables
	private Transform myTransform;
	private BoxCollider myCollider;
	private Vector2 guiTouchOffset;
	private Vector2 guiCenter;
	private Vector3 mPos;
	private Vector3 newPos;
		
	void Start() {
		//Initialize variables
		
		myTransform = GetComponent<Transform>();
		myCollider = GetComponent<BoxCollider>();
		// The collider is resized first because its size becomes the touch zone's width and height
		// below.
		if(fullscreen){
			myCollider.size = new Vector3(backgroundSprite.width,backgroundSprite.height,0);
		}
		
		Rect rect;
		
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		// ratio turns screen pixels into NGUI virtual units, e.g. activeHeight 720 on a
		// 1440-pixel-high screen gives 0.5.
		ratio = (root != null) ? (float)root.activeHeight / Screen.height : 1f;
		float xOffset = Screen.width * ratio * 0.5f;
		float yOffset = Screen.height * ratio * 0.5f;
		
		// Both axes scale by yOffset because one UIRoot world unit spans half the virtual height;
		// the origin shifts to the bottom-left corner.
		rect = new Rect( myTransform.position.x * yOffset + xOffset - backgroundSprite.width * 0.5f ,		// x = transform position of x
						myTransform.position.y * yOffset + yOffset - backgroundSprite.height * 0.5f ,		// y = transform position of y
						myCollider.size.x,							// width of collider
						myCollider.size.y );						// height of collider
		
		// A touch pad reads its position from the same centre and half size as a joystick.
		guiTouchOffset.x = rect.width * 0.5f;	// calculate utility variables for easy use
		guiTouchOffset.y = rect.height * 0.5f;
		
		guiCenter.x = rect.x + guiTouchOffset.x;
		guiCenter.y = rect.y + guiTouchOffset.y;
		
		touchZone = rect;
		
		ResetJoystick();
	}
	
	void Disable(){
		gameObject.SetActive(false);
	}
	
	void ResetJoystick() {
		joystickSprite.transform.localPosition = Vector3.zero;		// Release the finger control and set the joystick back to the default position
		lastFingerId = -1;
		lastPosition = position = Vector2.zero;
		if(this.touchPad){
			Color tempColor = backgroundSprite.color;
			tempColor.a = 0.025f;
			backgroundSprite.color = tempColor;  // Fade out the background if it is a TouchPad
		}
		// Parks the knob far off screen, which hides it while no finger is down.
		joystickSprite.transform.localPosition = new Vector3(10000,10000,10000);
	}
	
	bool IsFingerDown() {
		return (lastFingerId != -1);				// If the finger ID is -1, then we should return false, otherwise true
	}
	
	void LatchedFinger(int fingerId) {
		if(lastFingerId == fingerId){
			ResetJoystick();							// Reset the virtual joystick if the pressed finger is latched
		}
	}
	
	void OnPress(bool isDown){
		if (isDown){
			// Later presses inside the 0.3 s window add to tapCount but do not extend the window.
			if(tapTimeWindow>0f) {
				tapCount +=1;
			} else {
				tapCount = 1;
				tapTimeWindow = tapTimeDelta;
			}
		
			// NGUI's OnPress carries no finger id, so 0 only marks that a finger is down.
			lastFingerId = 0;
			// Touch positions are in screen pixels; scaling by ratio matches the touch zone's
			// units.
			mPos = UICamera.currentTouch.pos*ratio;
			// Clamping keeps position within -1..1, e.g. a 200-wide zone at x 0 gives centre 100,
			// so x 150 maps to 0.5.
			float xValue = Mathf.Clamp(mPos.x, touchZone.xMin, touchZone.xMax);
			float yValue = Mathf.Clamp(mPos.y, touchZone.yMin, touchZone.yMax);
			
			joystickSprite.transform.localPosition = new Vector3( xValue - guiCenter.x,yValue - guiCenter.y);
			position.x = (xValue - guiCenter.x) / guiTouchOffset.x;
			position.y = (yValue - guiCenter.y) / guiTouchOffset.y;
			lastPosition = position;

			this.isDown = true;
			
			
		}else{
			ResetJoystick();
			this.isDown = false;
		}
	}
	
	void OnDrag(Vector2 delta){
		// Drag deltas build up on the unclamped point, so a finger past the edge must travel back
		// before the knob moves.
		mPos += (Vector3)delta*ratio;
		float xValue = Mathf.Clamp(mPos.x, touchZone.xMin, touchZone.xMax);
		float yValue = Mathf.Clamp(mPos.y, touchZone.yMin, touchZone.yMax);
		
		joystickSprite.transform.localPosition = new Vector3( xValue - guiCenter.x,yValue - guiCenter.y);
		position.x = (xValue - guiCenter.x) / guiTouchOffset.x;
		position.y = (yValue - guiCenter.y) / guiTouchOffset.y;
	}
	
	void Update() {
		if(tapTimeWindow>0f) {
			tapTimeWindow -= Time.deltaTime;			// Deal with the tap system
		} else {
			tapCount = 0;
			
		}
		// lastPosition holds position as of the end of the previous Update.
		lastPosition = position;		// store the last position
	}
}
