using UnityEngine;

/// <summary>
/// A queued static batch: the objects under Parent with the given Tag, combined by StaticBatchingController.
/// </summary>
public class BatchJob
{
    public string Tag;
    public GameObject Parent;
}
