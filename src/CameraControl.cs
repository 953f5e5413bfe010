using System;
using UnityEngine;

/// <summary>
/// Defines the input values for the camera controller. 
/// 
/// CameraControlController supports various input values for controlling the camera:
/// * Position
/// * Distance - typically the orbit distance in an orbit camera or the Z position in a fixed orientation camera
/// * The X orientation in an orbit camera / Y orientation in a fixed orientation camera
/// * The Y orientation in an orbit camera / X orientation in a fixed orientation camera
/// </summary>
[Serializable]
public class CameraControl
{
	[SerializeField]
	private MouseCodeEnum mouseCode;
	
	[SerializeField]
	private KeyCode keyCode;

	[SerializeField]
	private TargetEnum target = TargetEnum.Distance;

	[SerializeField]
	private float stepSize = 1.0f;
	#region Constructors
	/// <summary>
	/// The step size defaults to 1 so a control built without arguments still moves.
	/// </summary>
	public CameraControl()
	{
		this.stepSize = 1.0f;
	}
	
	public CameraControl(TargetEnum argTarget, KeyCode argKeyCode, float argStepSize)
	{
		this.target = argTarget;
		this.keyCode = argKeyCode;	
		this.stepSize = argStepSize;
	}

	public CameraControl(TargetEnum argTarget, MouseCodeEnum argMouseCode, float argStepSize)
	{
		this.target = argTarget;
		this.mouseCode = argMouseCode;
		this.stepSize = argStepSize;
	}

	public CameraControl(TargetEnum argTarget, KeyCode argKeyCode, MouseCodeEnum argMouseCode, float argStepSize)
	{
		this.target = argTarget;
		this.keyCode = argKeyCode;
		this.mouseCode = argMouseCode;
		this.stepSize = argStepSize;
	}
	#endregion
	#region Getters & Setters
	/// <summary>
	/// Gets or sets the target of the control.
	/// </summary>
	/// <value>The target of the control.</value>
	public TargetEnum Target
	{
		get { return this.target; }
		set { this.target = value; }
	}
	
	/// <summary>
	/// Gets or sets the size of the step when the control is activated.
	/// </summary>
	/// <value>The size of the step.</value>
	public float StepSize
	{
		get { return this.stepSize; }
		set { this.stepSize = value; }
	}
	
	/// <summary>
	/// Gets or sets the associated mouse code.
	/// </summary>
	/// <value>The mouse code.</value>
	public MouseCodeEnum MouseCode
	{
		get { return this.mouseCode; }
		set { this.mouseCode = value; }
	}
	
	/// <summary>
	/// Gets or sets the key code.
	/// </summary>
	/// <value>The key code.</value>
	public KeyCode KeyCode
	{
		get { return this.keyCode; }
		set { this.keyCode = value; }
	}
	
	/// <summary>
	/// Returns the status of the <code>KeyCode</code> that is bound to this control.
	/// </summary>
	public bool IsPressed
	{
		// GetKey is true on every frame the key is held, so the key step applies continuously
		// rather than once per press.
		get { return UnityEngine.Input.GetKey(this.keyCode); }
	}
	
	/// <summary>
	/// Returns the value of the input for a axis or a position.
	/// </summary>
	public float Value{
		get{ 
			
			float val = 0.0f;
			
			// A mouseCode that matches no case leaves val at zero, so only the bound key can move
			// the target.
			switch(mouseCode)
			{
				
			case MouseCodeEnum.ScrollWheel:				
				// we have to invert because the forward is given by a negative number
				val = -UnityEngine.Input.GetAxis("Mouse ScrollWheel") * StepSize * 100.0f * UnityEngine.Time.deltaTime;
				break;
				
			case MouseCodeEnum.X:
				// Mouse axes are scaled by both 100 and deltaTime, so the same mouse movement
				// gives a smaller value at higher frame rates.
				val = UnityEngine.Input.GetAxis("Mouse X") * StepSize * 100.0f * UnityEngine.Time.deltaTime;
				break;		
			
			case MouseCodeEnum.Y:
				val = UnityEngine.Input.GetAxis("Mouse Y") * StepSize * 100.0f * UnityEngine.Time.deltaTime;
				break;	
			}		
			
			// The key only counts when the mouse axis gives exactly zero, and it is not scaled by
			// 100. With StepSize 2 at 60 fps, a held key gives about 0.033 per frame, while a
			// mouse axis value of 1 gives about 3.33.
			if(val == 0.0f && IsPressed == true)
			{
				val = StepSize * UnityEngine.Time.deltaTime;			
			}
			
			return val;
		}
	}


	#endregion
}
