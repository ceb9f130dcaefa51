using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Caches up to 50 sprites. Active entries are in use. Inactive ones are released but kept loaded,
/// and are reclaimed oldest first.
/// </summary>
public class RemoteImageManager {
    protected const int CAPACITY = 50;

    protected Dictionary<string, LinkedListNode<Sprite>> _ids;
    protected LinkedList<Sprite> _activeImages;
    protected LinkedList<Sprite> _inactiveImages;

    public RemoteImageManager() {
        _ids = new Dictionary<string, LinkedListNode<Sprite>>();
        _activeImages = new LinkedList<Sprite>();
        _inactiveImages = new LinkedList<Sprite>();
    }


    public Sprite AddImage(string id, string url, int width, int height) {
        // Missing id or url yields null.
        if(string.IsNullOrEmpty(id)) {Debug.Log("Id is null: " + id); return null;}
        if(string.IsNullOrEmpty(url)) {Debug.Log("Url is null: " + url); return null;}

        LinkedListNode<Sprite> node = null;

        // Texture already loaded, just change image in list to active list
        if(_ids.ContainsKey(id)) {
            node = _ids[id];

            // Move to the active list
            if (node.List != _activeImages) {
                // A released id is reactivated without downloading again.
                _inactiveImages.Remove(node);
                _activeImages.AddLast(node);
            }

            return node.Value;
        }
        // Texture isn't loaded, need to load it
        else {
            // No free images, steal one from inactive list
            if(_activeImages.Count + _inactiveImages.Count >= CAPACITY) {
                if(_inactiveImages.First == null) {
                    Debug.Log("out of space for images!");
                    return null;
                }

                // RemoveImage appends at the end, so First is the longest released.
                node = _inactiveImages.First;
                _inactiveImages.RemoveFirst();

                string staleId = null;
                // Linear search for the id owning this node, at most 50 entries.
                foreach(KeyValuePair<string, LinkedListNode<Sprite>> pair in _ids) {
                    if(pair.Value == node) {staleId = pair.Key; break;}
                }
                if(staleId != null) _ids.Remove(staleId);
                // The old texture and sprite are destroyed before the node gets new ones.
                Object.Destroy(node.Value.texture);
                Object.Destroy(node.Value);
            }
            // Create a new node
            else {
                node = new LinkedListNode<Sprite>(null);
            }
            

            // A blank sprite is returned immediately, and its pixels are filled when the download
            // completes. Pivot is bottom-left at 1 pixel per unit.
            node.Value = Sprite.Create(new Texture2D(width, height, TextureFormat.RGB24, false, false), new Rect(0, 0, width, height), new Vector2(0, 0), 1f);

            // Add to dictionary, active images, and attempt to load the remote texture
            _ids.Add(id, node);
            // The node must be detached first; LinkedList refuses nodes that belong to another
            // list.
            _activeImages.AddLast(node);
            CoroutineHelper.ExecuteCoroutine(DoAddImage(node, id, url));

            return node.Value;
        }
    }


    /// <summary>
    /// Unknown ids are ignored. The sprite stays loaded until capacity forces reuse.
    /// </summary>
    public void RemoveImage(string id) {
        // In dictionary and not inactive
        if(!_ids.ContainsKey(id)) return;

        LinkedListNode<Sprite> node = _ids[id];

        // Return if inactive
        if(node.List == _inactiveImages) return;

        _activeImages.Remove(node);
        _inactiveImages.AddLast(node);
    }



    protected IEnumerator DoAddImage(LinkedListNode<Sprite> node, string id, string url) {
        using WWW www = new WWW(url);
        
        yield return www;

        // On failure the blank texture stays in place.
        if(www.error != null) {
            Debug.Log("Error attempting to load image (" + url + "): " + www.error);
            yield break;            
        }

        // the image was released and its place given to another id meanwhile
        if(!_ids.ContainsKey(id) || _ids[id] != node) yield break;
        node.Value.texture.LoadImage(www.bytes);
    }
}
