/*
 * Declares ConstantsHolder, a class with no members of its own.
 */
namespace Support
{
	class ConstantsHolder
	{
	}
}
