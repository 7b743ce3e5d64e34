/*
 * Runs the inventory scene as a sliding menu with two panels, the inventory grid and an item
 * preview. Start registers Singleton, deploys the inventory, refreshes its grid and marks
 * inventoryPanel as current before base.Start. Opening a preview stores the item, so
 * RefreshPreviewFromUpgrade can redraw it after an upgrade. Going back swaps panels and redeploys
 * the inventory. The Android back key does the same from the preview, or loads the hangar from the
 * inventory.
 */
using UnityEngine;

public class ItemMenuController : SlidingMenuController {
	public static ItemMenuController Singleton { get; private set; }
	
	public GameObject inventoryPanel;
	public GameObject previewPanel;
	public ItemBasic previewItem;
	
	private bool backHandled;
	
	protected void Start () {
		Singleton = this;
		
		CalibrateInventoryPanel();
		currentPanel = inventoryPanel;
		
		base.Start();
	}
	
	private void Update() {
        // backHandled limits the Android back key to one action per scene instance.
        if (!backHandled && Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape)) {
            OnBack();
            backHandled = true;
        }
    }

    private void OnBack() {
        if (currentPanel == inventoryPanel) {
            MenuController.LoadToScene(SceneId.Hangar);
        }
        
        if (currentPanel == previewPanel) {
            GoBackToInventory();
        }
    }
	
	private void CalibrateInventoryPanel() {
		inventoryPanel.GetComponent<InventoryPanel>().Deploy();
		inventoryPanel.GetComponentInChildren<ItemGrid>().Refresh(0);
	}
	
	private void CalibrateItemPanel(ItemBasic item) {
		previewItem = item;
		previewPanel.GetComponent<PreviewPanel>().Calibrate(item);
	}
	
	public void RefreshPreviewFromUpgrade() {
		CalibrateItemPanel(previewItem);
	}
	
	public void GoToPreviewFor(ItemBasic item) {
		SwapTo(previewPanel, false);
		CalibrateItemPanel(item);
	}
	
	public void GoBackToInventory() {
		SwapTo(inventoryPanel, true);
		CalibrateInventoryPanel();
	}
}
