/*
 * MonoBehaviour that downloads one Graph API profile picture in a coroutine and hands a sprite, or
 * the given default, to every CALLBACK subscriber.
 */
using System.Collections;
using com.zalrotor.airong.error;
using UnityEngine;

namespace com.zalrotor.domain.domain.fb {

	public class FBPictureLoader : MonoBehaviour{

		private const string URL = "https://graph.facebook.com/v" + FBControlller.GRAPH_VERSION + "/";
	
		internal event FBControlller.PictureCallback CALLBACK;

		internal void retrieve(string id, string type, Sprite defaultSprite, int size = -1){
			StartCoroutine(retrieveRoutine(id, type, defaultSprite, size));
		}

		private IEnumerator retrieveRoutine(string id, string type, Sprite defaultSprite, int size){
			// StartCoroutine runs this check during retrieve, so subscribers must be attached
			// first; FBControlller attaches them before calling retrieve.
			if(CALLBACK == null)throw new ZalrotorException("undefined callback");
			
			string url = URL + id + "/picture?type=" + type;

			// A positive size replaces the type parameter: size 100 gives
			// ".../picture?width=100&height=100".
			if(size>0) url = URL + id + "/picture?width=" + size + "&height=" + size;

			WWW www = new WWW(url);
			yield return www;
			Texture2D texture = www.texture;
			www.Dispose();

			Sprite resultSprite = defaultSprite;

			if (texture != null)
			{
				if (!(texture.width == 8 && texture.height == 8)) //image received by facebook is invalid
				{
					// The pivot Vector2.zero puts the sprite's origin at its bottom-left corner.
					resultSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
				}
			}
			
			if(CALLBACK != null)CALLBACK(resultSprite, id, type);

		}

	}

}
