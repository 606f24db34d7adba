namespace SCAPI
{ 
	/// <summary>
	/// The current status of a security product that is registered with WSC.
	/// </summary>
	public enum ProductState {
	    /// <summary>
	    /// Specifies that the security product status is on.
	    /// </summary>
		On = 0,
	    /// <summary> 
	    /// Specifies that the security product status is off.
	    /// </summary>
		Off = 1,
	    /// <summary>
	    /// Specifies that the security product status is snoozed.
	    /// </summary>
		Snoozed = 2,
	    /// <summary>
	    /// Specifies that the security product status is expired.
	    /// </summary>
		Expired = 3,
	}
    /// <summary>
    /// The substatus of security product that is registered with WSC.
    /// </summary>
	public enum ProductSubState {

	    /// <summary>
	    /// Specifies that state is not set.
	    /// </summary>
    	NotSet = 0,

	    /// <summary>
	    /// Specifies that no action is needed.
	    /// </summary>
    	NoAction = 1,

	    /// <summary>
	    /// Specifies that an action is recommended.
	    /// </summary>
    	ActionRecommended = 2,

	    /// <summary>
	    /// Specifies that an action isrequired.
    	/// </summary>
    	ActionNeeded = 3
	}
}
