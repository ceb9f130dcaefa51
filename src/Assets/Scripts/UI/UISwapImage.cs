/*
 * Loads a Resources sprite into this object's Image either at once or asynchronously, and can
 * release it again. spriteLoaded means the sprite is wanted, not that it has arrived: LoadImage
 * sets it when the request starts and UnloadImage clears it, so an asset arriving after an unload
 * is released by the coroutine instead of shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Image))]
public class UISwapImage : MonoBehaviour
{
    public bool spriteLoaded { get; protected set; }
    public string spritePath;
    protected RectTransform _transform;
    protected Image _image;
    protected ResourceRequest _spriteLoadRequest;

    protected void Awake()
    {
        _transform = GetComponent<RectTransform>();
        _image = GetComponent<Image>();
    }

    public void LoadImageInstant(string directory)
    {
        // directory and spritePath are joined as is, so any path separator must already be part of
        // one of them.
        _image.sprite = Resources.Load<Sprite>(directory + spritePath);
        spriteLoaded = true;
    }

    public void LoadImage(string directory)
    {
        // While a request is pending every further load is ignored, even after an unload, until
        // the coroutine clears the request.
        if(spriteLoaded || _spriteLoadRequest != null)
        {
            return;
        }
        _spriteLoadRequest = Resources.LoadAsync<Sprite>(directory + spritePath);
        spriteLoaded = true;
        StartCoroutine(WaitForImageLoad());
    }

    public void UnloadImage()
    {
        if((_image.sprite == null && _spriteLoadRequest == null) || !spriteLoaded)
        {
            return;
        }
        spriteLoaded = false;
        // The pending request keeps the sprite; WaitForImageLoad releases it on arrival because
        // spriteLoaded is now false.
        if(_spriteLoadRequest != null)
        {
            return;
        }
        Sprite sprite = _image.sprite;
        _image.sprite = null;
        Resources.UnloadAsset(sprite);
    }

    public float GetDistance(float xPosition)
    {
        return Mathf.Abs(_transform.position.x - xPosition);
    }

    protected IEnumerator WaitForImageLoad()
    {
        while(!_spriteLoadRequest.isDone)
        {
            yield return null;
        }
        Object asset = _spriteLoadRequest.asset;
        _spriteLoadRequest = null;
        if(!spriteLoaded)
        {
            Resources.UnloadAsset(asset);
            yield break;
        }
        _image.sprite = asset as Sprite;
    }

    protected void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position, 20);
    }
}
