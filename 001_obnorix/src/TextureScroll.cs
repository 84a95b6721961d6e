/*
 * Scrolls the RawImage texture vertically by raising the uvRect y offset by scrollSpeed every
 * FixedUpdate and resetting it to 0 once it reaches 1.
 */
using UnityEngine;

public class TextureScroll : MonoBehaviour {
	public UnityEngine.UI.RawImage rawImage;
	private float newY;
	public float scrollSpeed = 0.1f;
	public float rectWidth = 2.0f;
	public float rectHeight = 4.0f;
	
	void scrollImage(){    
		newY = newY >= 1? newY = 0 : newY += scrollSpeed;
	    rawImage.uvRect = new Rect(0, newY, rectWidth, rectHeight);
	} 
	
	void FixedUpdate() { 
	    scrollImage();  
	}
}
