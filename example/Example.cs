using System;
using CenterSpace.NMath.Core;
using CenterSpace.NMath.Matrix;

namespace Example
{
  /// <summary>
  /// Factors a small symmetric positive-definite matrix, solves a system with it and prints the
  /// solution, the determinant and the condition number.
  /// </summary>
  class Example
  {
    static void Main()
    {
      // A = [ 4 2 0 ; 2 5 3 ; 0 3 6 ], set through the indexer; writing (i,j) also sets (j,i).
      DoubleSymmetricMatrix A = new DoubleSymmetricMatrix( 3 );
      A[0, 0] = 4; A[0, 1] = 2; A[0, 2] = 0;
      A[1, 1] = 5; A[1, 2] = 3;
      A[2, 2] = 6;

      DoubleVector b = new DoubleVector( 6.0, 10.0, 9.0 );
      DoubleSymPDFact fact = new DoubleSymPDFact( A );

      Console.WriteLine( "A =" );
      Console.WriteLine( A.ToString( "F1" ) );
      Console.WriteLine( "positive definite: " + fact.IsPositiveDefinite );
      Console.WriteLine( "x with A x = b, b = " + b.ToString( "F1" ) + ": " + fact.Solve( b ).ToString( "F6" ) );
      Console.WriteLine( "determinant: " + fact.Determinant().ToString( "F6" ) );
      Console.WriteLine( "reciprocal condition number (1-norm): " + fact.ConditionNumber().ToString( "F6" ) );
    }
  }
}
