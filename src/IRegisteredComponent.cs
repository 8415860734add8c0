/*
 * Component contract with one method that returns a Type as its registered base class.
 */
using System;

public interface IRegisteredComponent
{
	Type GetRegisteredComponentBaseClassType();
}
