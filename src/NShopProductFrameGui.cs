using UnityEngine;

public class NShopProductFrameGui : NAddScrollViewItem
{
    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // Resets the scroll position once the base setup in Start has finished.
        ResetPosition();

        return;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
