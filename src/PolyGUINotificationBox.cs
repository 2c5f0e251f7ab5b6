/*
 * Shows a modal message box and passes clicks on its OK and cancel buttons back to one caller.
 * Both Show overloads store the caller, clear each button's receivers and register this box
 * instead. They then restart the intro tweens and play the open sound. When a button fires,
 * ButtonClicked hides the box, reverses the tweens and plays the matching sound. It then tags its
 * own strValue with the box ID and passes itself to the stored receiver.
 */
using UnityEngine;

public class PolyGUINotificationBox : GenericButtonInterface, IGenericButton
{
	[SerializeField]
	private string messageBoxID_ = string.Empty;
	
	[SerializeField]
	private UISprite windowBG_;
	
	[SerializeField]
	private UILabel title_, message_;
	[SerializeField]
	private GenericButtonInterface okButton_, cancelButton_;
	
	[SerializeField]
	private UITweener[] optTweenIns;
	
	[SerializeField]
	private AudioSource optOkASource, optCancelASource, optOpenASource;
	
	[SerializeField]
	private bool showOnStart;
	
	/// <summary>
	/// The caller to notify on close; when it is null, a click only hides the box.
	/// </summary>
	private IGenericButton receiver_;
	
	private void Start()
	{
		// Reuses the label text already set in the scene, with mode 0 and no receiver.
		if(showOnStart)
			Show(title_.text, message_.text, 0, null);
	}
	
	/// <summary>
	/// Keeps the current title and message, and leaves the buttons' active states unchanged.
	/// </summary>
	public void Show(IGenericButton receiver)
	{
		receiver_ = receiver;
		if(okButton_ != null)
		{
			okButton_.ClearReceivers();
			okButton_.RegisterReceiver(this);
		}
		if(cancelButton_ != null)
		{
			cancelButton_.ClearReceivers();
			cancelButton_.RegisterReceiver(this);
		}
		
		if(optTweenIns != null && optTweenIns.Length > 0)
		{
			for(int i = 0; i < optTweenIns.Length; ++i)
			{
				optTweenIns[i].ResetToBeginning();
				optTweenIns[i].PlayForward();
			}
		}
		if(optOpenASource != null)
			optOpenASource.Play();
		
		gameObject.SetActive(true);
	}
	
	public void Show(string title, string message, int mode, IGenericButton receiver)
	{
		receiver_ = receiver;
		title_.text = title;
		message_.text = message;
		
		if(okButton_ != null)
		{
			okButton_.ClearReceivers();
			okButton_.RegisterReceiver(this);
		}
		if(cancelButton_ != null)
		{
			cancelButton_.ClearReceivers();
			cancelButton_.RegisterReceiver(this);
		}
		
		// Mode 0 shows only OK; any other value shows both buttons.
		if(mode == 0)
		{
			if(okButton_ != null)
				okButton_.gameObject.SetActive(true);
			if(cancelButton_ != null)
				cancelButton_.gameObject.SetActive(false);
		}
		else
		{
			if(okButton_ != null)
				okButton_.gameObject.SetActive(true);
			if(cancelButton_ != null)
				cancelButton_.gameObject.SetActive(true);
		}
		
		gameObject.SetActive(true);
		
		if(optTweenIns != null && optTweenIns.Length > 0)
		{
			for(int i = 0; i < optTweenIns.Length; ++i)
			{
				optTweenIns[i].ResetToBeginning();
				optTweenIns[i].PlayForward();
			}
		}
		if(optOpenASource != null)
			optOpenASource.Play();
		
	}
	
	public void SetGenericButtonValues(int ival, string sval)
	{
		this.intValue = ival;
		this.strValue = sval;
	}
	
	
	public void ButtonClicked( GenericButtonInterface gbi )
	{
		gameObject.SetActive(false);
		
		if(optTweenIns != null && optTweenIns.Length > 0)
		{
			for(int i = 0; i < optTweenIns.Length; ++i)
			{
				optTweenIns[i].PlayReverse();
			}
		}
		
		// The clicked button's strValue picks the sound; values other than "ok" or "cancel" play
		// no sound.
		if(gbi.strValue == "ok" && optOkASource != null)
			optOkASource.Play();
		else if(gbi.strValue == "cancel" && optCancelASource != null)
			optCancelASource.Play();
		
		// With box ID "quit" and an OK click this becomes "quit-ok", which the receiver reads from
		// this box.
		strValue = this.messageBoxID_ + "-" + gbi.strValue;
		
		if(receiver_ != null)
		{
			receiver_.ButtonClicked(this);	
		}
	}
	
}
