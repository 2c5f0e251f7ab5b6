using UnityEngine;
using System.Collections.Generic;

// A button: NGUI sends it OnClick, it tells each registered receiver ButtonClicked(this).
// No Start or Awake here: PolyGUINotificationBox declares its own private Start.
public class GenericButtonInterface : MonoBehaviour
{
	public int intValue;
	public string strValue;
	
	private List<IGenericButton> receivers_ = new List<IGenericButton>();
	
	public void RegisterReceiver(IGenericButton receiver)
	{
		if(!receivers_.Contains(receiver))
			receivers_.Add(receiver);
	}
	
	public void ClearReceivers()
	{
		receivers_.Clear();
	}
	
	private void OnClick()
	{
		// a copy: receivers may register or clear while being told
		foreach(IGenericButton receiver in receivers_.ToArray())
			receiver.ButtonClicked(this);
	}
}
