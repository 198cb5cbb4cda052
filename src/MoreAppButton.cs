/*
 * Shows a cross-promotion sprite whose collider is sized to the sprite. It is set up from a JSON
 * node and a texture taken from the package, and it opens the Android store URL when a given world
 * point lies inside the collider. Awake must run before Import so the renderer and collider are
 * set.
 */
using UnityEngine;
using SimpleJSON;
using BrivaRex.RemoteServices;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(BoxCollider2D))]
public class MoreAppButton : MonoBehaviour {

	public string androidPlayStoreURL;
	public string iosAppStoreURL;

	SpriteRenderer renderer;
	BoxCollider2D collider2D;

	void Awake()
	{
		renderer = GetComponent<SpriteRenderer>();
		collider2D = GetComponent<BoxCollider2D>();
	}
	
	void Start ()
	{
		collider2D.size = renderer.size;
	}

	internal void Import(Package package, JSONNode objectNode)
	{
		name = objectNode["name"];
		androidPlayStoreURL = objectNode["androidPlayStoreURL"];
		iosAppStoreURL = objectNode["iosAppStoreURL"];
		transform.localPosition = objectNode["position"];
		transform.localRotation = objectNode["rotation"];
		transform.localScale = objectNode["scale"];

		string fileName = objectNode["sprite"];
		var textureFile = package.GetFile(fileName);
		// The sprite covers the whole texture with its pivot at the centre.
		renderer.sprite = Sprite.Create(
			textureFile.texture, 
			new Rect(
			0,0,
			textureFile.texture.width,
			textureFile.texture.height
			),Vector2.one * 0.5f);

		collider2D.size = renderer.size;
	}

	public void OnClicked(Vector2 worldPoint)
	{
		if(collider2D.OverlapPoint(worldPoint))
		{
			Application.OpenURL(androidPlayStoreURL.Trim());
		}
	}


}
