using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
  /// <summary>
  /// The evaluation check and the example, each in a process of its own (the check runs once
  /// per process) started against a registry store made for it.
  /// </summary>
  [Collection( Installed.Name )]
  public class EvaluationTests
  {
    static int RunExample( string store, out string stdout, out string stderr )
    {
      return Installation.Run( store, Installation.Beside( "Example.exe" ), "", out stdout, out stderr );
    }

    [Fact]
    public void Example_prints_what_the_library_computed_once_registered()
    {
      string stdout, stderr;
      Assert.Equal( 0, RunExample( Installation.Store, out stdout, out stderr ) );
      // A = [4 2 0; 2 5 3; 0 3 6], b = (6, 10, 9): x = (1, 1, 1), det = 60,
      // 1 / (||A||_1 ||A^-1||_1) = 1 / (10 * 48/60) = 0.125.
      Assert.Contains( "[1.000000 1.000000 1.000000]", stdout );
      Assert.Contains( "determinant: 60.000000", stdout );
      Assert.Contains( "(1-norm): 0.125000", stdout );
      Assert.Equal( "", stderr );
    }

    /// <summary>A store in which Register ran the given number of days ago.</summary>
    static string StoreRegisteredDaysAgo( int days )
    {
      string store = Installation.MakeStore();
      Installation.MakeProductKey( store, Installation.Product );
      Installation.Register( store, Installation.Product );
      // Move the stamp Register wrote back by that many days.
      string values = Path.Combine( Installation.ProductKeyFolder( store, Installation.Product ), "values.xml" );
      string xml = File.ReadAllText( values );
      long stamp = long.Parse( Regex.Match( xml, @">(\d+)<" ).Groups[1].Value );
      long moved = ( stamp / 1969 - (long)TimeSpan.FromDays( days ).TotalMilliseconds ) * 1969;
      File.WriteAllText( values, xml.Replace( ">" + stamp + "<", ">" + moved + "<" ) );
      return store;
    }

    [Fact]
    public void Library_refuses_to_load_without_a_stamp_or_after_the_evaluation()
    {
      string stdout, stderr;
      string unregistered = Installation.MakeStore(), expired = StoreRegisteredDaysAgo( 31 ), ending = StoreRegisteredDaysAgo( 25 );
      try
      {
        // The product key exists, but Register never ran.
        Installation.MakeProductKey( unregistered, Installation.Product );
        Assert.NotEqual( 0, RunExample( unregistered, out stdout, out stderr ) );
        Assert.Contains( "NMathException", stderr );
        Assert.Contains( "not registered", stderr );

        // Registered 31 days ago, past the 30-day evaluation.
        Assert.NotEqual( 0, RunExample( expired, out stdout, out stderr ) );
        Assert.Contains( "NMathException", stderr );
        Assert.Contains( "evaluation of Matrix ended", stderr );

        // Registered 25 days ago: it loads, and warns on standard error that the end is near.
        Assert.Equal( 0, RunExample( ending, out stdout, out stderr ) );
        Assert.Contains( "ends in 5 day(s)", stderr );
      }
      finally
      {
        Installation.DeleteStore( unregistered );
        Installation.DeleteStore( expired );
        Installation.DeleteStore( ending );
      }
    }
  }
}
