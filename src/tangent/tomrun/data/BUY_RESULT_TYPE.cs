namespace tangent.tomrun.data
{
	public enum BUY_RESULT_TYPE
	{
		SUCCESS,
		WAIT_CALLBACK,				// CASH: the billing result follows through the callback
		FAIL_NOT_ENOUGH_COIN,
		FAIL_NOT_ENOUGH_KEY,		// PEANUT
		FAIL_NEED_BASE_COSTUME,
		FAIL_INVALID_ARGUMENT,
		FAIL_BILLING_PROCESS_FAIL,
		FAIL_BILLING_CANCELED,
	}
}
