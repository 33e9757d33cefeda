/*
 * Builds a width×height grid of voxels from the Voxel resource and paints them under touches with
 * the picked colour. Save moves every voxel still in use under a new object named from the text
 * field.
 */
using UnityEngine;

public class VoxelBuilder : MonoBehaviour {
	public int width;
	public int height;
	public float voxelSize;
	public ColorPicker colorPicker;
	public Rect saveButtonPos,textFieldPos;

	private Voxel[,] voxels;
	private Voxel lastSelected;

	private string groupName = "Enter Name";

	// Use this for initialization
	void Start () {
		voxels = new Voxel[width,height];
		for (int i = 0; i < width; i++) {
			for(int j = 0; j < height; j++) {
				GameObject obj = Instantiate(Resources.Load("Voxel")) as GameObject;
				voxels[i,j] = obj.GetComponent<Voxel>();
				Vector3 pos = voxels[i,j].transform.position;
				// Offsets use width and height, not the scaled size: with width 10 and voxelSize
				// 1, x runs from -5 to 4.
				pos.x = voxelSize*i - width/2f;
				pos.y = voxelSize*j - height/2f;
				pos.z = 0;
				voxels[i,j].transform.position = pos;
			}
		}
	}

	void OnGUI() {
		groupName = GUI.TextField(textFieldPos, groupName);
		if(GUI.Button(saveButtonPos, "Save")) {
			GameObject go = new GameObject(groupName);
			foreach(Voxel voxel in voxels) {
				if(voxel.inUse) {
					voxel.transform.parent = go.transform;
				}
			}
		}
	}

	void Update () {
		for (int i = 0; i < Input.touchCount; i++) {
			// A new touch clears lastSelected, so it can repaint the voxel where the last stroke
			// ended. While dragging, each voxel is painted once until the touch moves to another.
			if (Input.GetTouch (i).phase == TouchPhase.Began) lastSelected = null;
			if (Input.GetTouch (i).phase == TouchPhase.Began || Input.GetTouch (i).phase == TouchPhase.Moved) {
				VoxelCast(Input.GetTouch (i).position);
			}
		}
	}

	void VoxelCast(Vector2 position) {
		Ray ray = Camera.main.ScreenPointToRay (position);
		RaycastHit hit;
		
		if (Physics.Raycast (ray, out hit)) {
			Voxel voxel = hit.transform.GetComponent<Voxel>();
			if(voxel != null) {
				// lastSelected is shared by all touches, so only a change of voxel triggers a new
				// paint.
				if(!voxel.Equals(lastSelected)) {
					voxel.Touch (colorPicker.SelectedColor);
					lastSelected = voxel;
				}
			}
		}
	}
}
