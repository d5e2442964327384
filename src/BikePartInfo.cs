using UnityEngine;

//details of the bike part
public class BikePartInfo : MonoBehaviour {
public int partCategory;
public string partType;
public int partPrice;
public string partCompany;
public string partName;
public string partDescription;
public int partLevel;
public string specification;
public bool checkAgain;
public MotoSpawner spawner;

void Start () {
GetScripts();
}

void Update () {

//check if the script needs to be updated
if (checkAgain)
{
checkAgain = false;
GetScripts();
}
}

/// <summary>
/// Runs again whenever checkAgain is set, so a part moved under a different spawner picks up that
/// spawner's colours.
/// </summary>
void GetScripts()
{
//get a reference to the spawner if this is a physical motor part
spawner = GetComponentInParent<MotoSpawner>();

	//find the colours to load into the model materials
	if(spawner != null && spawner.randomMotorcycle)
	{
		Renderer checkRender = gameObject.GetComponent<Renderer>();
		//set the color without changing the position or size
		if(checkRender != null)
		{
			// Renderer.materials gives per-object instances, which is why the names end in "
			// (Instance)"; the shared materials are left as they are.
			foreach(Material mat in GetComponent<Renderer>().materials)
			{
				if(mat.name == "Moto Color 1.Main (Instance)")
				{
					mat.color = spawner.mainCol;
				}
				else if(mat.name == "Moto Color 2.Secondary (Instance)")
				{
					mat.color = spawner.secCol;
				}
				if(mat.name == "Moto Color 3.Detail (Instance)")
				{
					mat.color = spawner.detCol;
				}
				if(mat.name == "Moto Color 4.Frame (Instance)")
				{
					mat.color = spawner.frmCol;
				}
			}
		}
	}
}
}
