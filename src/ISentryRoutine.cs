/*
 * Contract exposing one parameterless OnWakeUp event that subscribers can attach handlers to.
 */
using System;

public interface ISentryRoutine
{
	event Action OnWakeUp;
}
