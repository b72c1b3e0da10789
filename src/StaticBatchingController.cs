/*
 * Collects batching requests as parent and tag jobs and runs them all once per frame in
 * LateUpdate, so many objects starting or being destroyed in the same frame cause one rebuild per
 * parent and tag. Each run first uncombines an existing object named StaticBatch plus the parent
 * name plus the tag, then combines the tagged meshes under that parent again.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticBatchingController : MonoBehaviour {


    List<BatchJob> BatchJobs = new List<BatchJob>();

	// Use this for initialization
	void Start () {
	
	}


    public void StartBatching(GameObject Parent, string Tag)
    {
        foreach (BatchJob job in BatchJobs)
        {
            // Duplicate requests within a frame are dropped: ten objects under one parent with the
            // tag Wall queue only one job.
            if (job.Tag == Tag && job.Parent == Parent)
            {
                return;
            }
        }

        BatchJob newJob = new BatchJob();
        newJob.Tag = Tag;
        newJob.Parent = Parent;

        BatchJobs.Add(newJob);
    }


    void RunBatching(GameObject Parent, string Tag)
    {

        if (GameObject.Find("StaticBatch" + Parent.name + Tag) != null) // If StaticBatch already exists, unbatch first!
        {
            RuntimeMeshBatcher.UncombineMeshes(GameObject.Find("StaticBatch" + Parent.name + Tag));
        }

        GameObject StaticBatchingObject;
        StaticBatchingObject = RuntimeMeshBatcher.CombineMeshes(true, Tag, false, 0, false, true, false, MeshBatcherGridType.Grid2D, 0f, Parent);

        StaticBatchingObject.name = "StaticBatch" + Parent.name + Tag;

        StaticBatchingObject.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().receiveShadows = false;

    }

    void LateUpdate()
    {
        foreach (BatchJob EachJob in BatchJobs)
        {
            // A parent destroyed since its job was queued has nothing left to batch.
            if (EachJob.Parent != null)
            {
                RunBatching(EachJob.Parent, EachJob.Tag);
            }
        }

        BatchJobs.Clear();
    }

}
