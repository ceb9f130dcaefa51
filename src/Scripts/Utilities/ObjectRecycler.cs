/*
 * Pools instances of one prefab across three linked lists: active, inactive, and freed but still
 * active. The code moves each object's recyclerNode between lists rather than allocating nodes.
 * nextFree draws from the freed-active list first, then the inactive list, then builds a new
 * instance if allowed, and otherwise reclaims the least recently handed-out active object.
 * FreeObject deactivates at once, while FreeObjectActive leaves the object active until
 * FreeActiveObjects runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ObjectRecycler
{
    public int activeObjectCount { get { return activeObjects.Count; } }

    public RecycleableObject PrefabObject { get { return prefabObject; } }
    public Transform parentTransform { get; protected set; }

    /// <summary>
    /// Every path puts the object at the front of activeObjects, so the back holds the oldest
    /// hand-out, and every path ends with OnRecycled.
    /// </summary>
    public RecycleableObject nextFree {

        get {
            RecycleableObject m;

            // first, try in the last-order-freed list
            if (freedActiveObjects.First != null)
            {
                LinkedListNode<RecycleableObject> freedActiveNode = freedActiveObjects.First;
                freedActiveObjects.RemoveFirst();
                activeObjects.AddFirst(freedActiveNode);
                m = freedActiveNode.Value;
            }
            // next, try to return an inactive object
            else if (inactiveObjects.First != null)
            {
                // take the object out of our inactive list, and put it onto the active list
                LinkedListNode<RecycleableObject> inactiveNode = inactiveObjects.First;
                inactiveObjects.RemoveFirst();
                activeObjects.AddFirst(inactiveNode);
                m = inactiveNode.Value;
            }
            // next, create a new object, as long as the flag's checked
            else if (generateNew)
            {
                m = AddNew();
                activeObjects.AddFirst(m.recyclerNode);
            }
            // last option - steal the last-used item
            else
            {
                // The reclaimed object gets OnFree before OnRecycled, as if it had been freed
                // first.
                LinkedListNode<RecycleableObject> leastRecentNode = activeObjects.Last;
                activeObjects.RemoveLast();
                activeObjects.AddFirst(leastRecentNode);
                m = leastRecentNode.Value;
                m.OnFree();
            }

            m.OnRecycled();
            return m;
        } // get
    }

    private RecycleableObject prefabObject;
    private bool generateNew;

    LinkedList<RecycleableObject> activeObjects = new LinkedList<RecycleableObject>();
    LinkedList<RecycleableObject> inactiveObjects = new LinkedList<RecycleableObject>();
    LinkedList<RecycleableObject> freedActiveObjects = new LinkedList<RecycleableObject>();

    /// <summary>
    /// Precreated objects are deactivated and placed in the inactive list; parent is only stored.
    /// </summary>
    public ObjectRecycler(RecycleableObject r, int totalObjectsAtStart, bool n = true, Transform parent = null)
    {
        prefabObject = r;
        parentTransform = parent;

        for (int i = 0; i < totalObjectsAtStart; i++)
        {
            RecycleableObject m = AddNew();
            m.SetActive(false);
            inactiveObjects.AddFirst(m.recyclerNode);
        }

        generateNew = n;
    }

    public void FreeObject(RecycleableObject objectToFree)
    {
        LinkedListNode<RecycleableObject> node = objectToFree.recyclerNode;

        // Objects not in activeObjects are ignored, so a second free of the same object does
        // nothing.
        if (node.List != activeObjects)
            return;

        activeObjects.Remove(node);
        inactiveObjects.AddFirst(node);
        objectToFree.OnFree();
        objectToFree.SetActive(false);
    }

    /// <summary>
    /// OnFree runs now but the object stays active in the scene, and nextFree hands it out again
    /// before any inactive object.
    /// </summary>
    public void FreeObjectActive(RecycleableObject objectToFree)
    {
        LinkedListNode<RecycleableObject> node = objectToFree.recyclerNode;

        if (node.List != activeObjects)
            return;

        activeObjects.Remove(node);
        freedActiveObjects.AddFirst(node);
        objectToFree.OnFree();
    }

    /// <summary>
    /// Moves every freed-active object to the inactive list and deactivates it, without calling
    /// OnFree again.
    /// </summary>
    public void FreeActiveObjects()
    {
        LinkedListNode<RecycleableObject>
        nextNode = freedActiveObjects.First, current;

        while (nextNode != null)
        {
            current = nextNode;
            nextNode = current.Next;
            freedActiveObjects.Remove(current);
            inactiveObjects.AddFirst(current);
            current.Value.SetActive(false);
        }
    }

    /// <summary>
    /// Only objects in activeObjects are freed; objects in the freed-active list stay there.
    /// </summary>
    public void FreeAll()
    {
        LinkedListNode<RecycleableObject>
            nextNode = activeObjects.First, current;

        while (nextNode != null)
        {
            current = nextNode;
            nextNode = current.Next; // cache next node because we'll be moving current to a new list

            FreeObject(current.Value);
        }
    }

    /// <summary>
    /// Objects the action hands out through nextFree go to the front of the list, behind the walk,
    /// so this pass does not visit them.
    /// </summary>
    public void OperateOnActiveObjects(Action<RecycleableObject> action)
    {
        LinkedListNode<RecycleableObject>
            nextNode = activeObjects.First, current;

        while (nextNode != null)
        {
            current = nextNode;
            nextNode = current.Next; // cache next node because in the callee's logic it could be freed

            action(current.Value);
        }
    }

    /// <summary>
    /// The new object is not placed in any list here; each caller adds its node.
    /// </summary>
    private RecycleableObject AddNew()
    {
        RecycleableObject newObject = UnityEngine.Object.Instantiate(prefabObject);
        LinkedListNode<RecycleableObject> newNode = new LinkedListNode<RecycleableObject>(newObject);
        newObject.OnAdd(this, prefabObject, newNode);
        return newObject;
    }
}
