/*
 * Registers a product under a newly made key and reads its Install value back, which must be an
 * exact multiple of 1969 whose quotient lies in the millisecond window around the call.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
  [Collection( Installed.Name )]
  public class RegisterTests
  {
    [Fact]
    public void Register_stores_the_install_time_times_1969()
    {
      const string product = "RegisterTest";
      Installation.MakeProductKey( Installation.Store, product );

      // Ticks are 100 ns, so dividing by 10000 gives milliseconds; the range check allows 50 ms
      // either side.
      long before = DateTime.Now.Ticks / 10000;
      Installation.Register( Installation.Store, product );
      long after = DateTime.Now.Ticks / 10000;

      // Read back through Microsoft.Win32.Registry, which this process points at the same store.
      Assert.True( File.Exists( Path.Combine( Installation.ProductKeyFolder( Installation.Store, product ), "values.xml" ) ) );
      using ( RegistryKey key = Registry.LocalMachine.OpenSubKey( Installation.CompanyKey + @"\" + product ) )
      {
        Assert.NotNull( key );
        long stamp = Convert.ToInt64( key.GetValue( "Install" ) );
        Assert.Equal( 0, stamp % 1969 );
        long ms = stamp / 1969;
        Assert.InRange( ms, before - 50, after + 50 );
      }
    }
  }
}
