/*
 * Checks that the shared resource strings resolve at run time, with a non-blank message and the
 * expected OK text.
 */
using PortableResources.Resources;
using Xunit;

namespace TalvaFen.Tests
{
	public class ResourcesTests
	{
		[Fact]
		public void LoginStringsReachTheRunningCode()
		{
			Assert.False(string.IsNullOrWhiteSpace(AppResources.UnauthorizedDeviceMessage));
			Assert.Equal("OK", AppResources.OK);
		}
	}
}
