/*
 * Registers an ancestor of this object for mesh batching with the scene's
 * StaticBatchingController, once on start and again on destroy, so the combined mesh is rebuilt
 * when the object appears or goes away. The flags pick the ancestor: NoParent uses the parent,
 * ExtraParentLevel the great-grandparent, and otherwise the grandparent is used. NoParent wins if
 * both flags are set.
 */
using UnityEngine;

public class StaticBatching : MonoBehaviour {

    public bool ExtraParentLevel = false;
    public bool NoParent = false;

    void Start()
    {
        if (NoParent)
        {
            FindObjectOfType<StaticBatchingController>().StartBatching(this.gameObject.transform.parent.gameObject, this.gameObject.tag);
        }
        else if (ExtraParentLevel)
        {
            FindObjectOfType<StaticBatchingController>().StartBatching(this.gameObject.transform.parent.parent.parent.gameObject, this.gameObject.tag);
        }
        else
        {
            FindObjectOfType<StaticBatchingController>().StartBatching(this.gameObject.transform.parent.parent.gameObject, this.gameObject.tag);
        }
    }

    void OnDestroy()
    {
        // When a scene unloads, the controller may already be gone; nothing is batched again then.
        StaticBatchingController tController = FindObjectOfType<StaticBatchingController>();
        if (tController == null) { return; }
        string tag = this.gameObject.tag;
        // The tag is saved first and the object is then retagged, so a rebuild that collects
        // meshes by the saved tag no longer matches this object.
        this.tag = "Destroyed";

        if (NoParent)
        {
            tController.StartBatching(this.gameObject.transform.parent.gameObject, tag);
        }
        else if (ExtraParentLevel)
        {
            tController.StartBatching(this.gameObject.transform.parent.parent.parent.gameObject, tag);
        }
        else
        {
            tController.StartBatching(this.gameObject.transform.parent.parent.gameObject, tag);
        }
    }
    

    void Update()
    {

    }

    

}
