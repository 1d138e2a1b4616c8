// Stand-in for the absent Core library's kernel: the triangular solve that the QR classes call,
// handed on to LAPACK's ?trtrs.
using System;
using System.Runtime.InteropServices;
using CenterSpace.NMath.Core;

namespace CenterSpace.NMath.Kernel
{
  public class DotNetBlas
  {
    private static int Checked( int info )
    {
      // LAPACK's ?trtrs gives a positive info as the 1-based index of the first zero diagonal
      // element, so turning it into an exception leaves callers with only zero or a negative info.
      if ( info > 0 ) throw new SingularMatrixException( "Triangular matrix is singular: diagonal element " + info + " is zero." );
      return info;
    }

    private const string Lapack = "liblapack.so.3";

    [DllImport( Lapack )] private static extern unsafe void dtrtrs_( ref sbyte uplo, ref sbyte trans, ref sbyte diag, ref int n, ref int nrhs, double* a, ref int lda, double* b, ref int ldb, out int info, UIntPtr l1, UIntPtr l2, UIntPtr l3 );
    [DllImport( Lapack )] private static extern unsafe void strtrs_( ref sbyte uplo, ref sbyte trans, ref sbyte diag, ref int n, ref int nrhs, float* a, ref int lda, float* b, ref int ldb, out int info, UIntPtr l1, UIntPtr l2, UIntPtr l3 );
    [DllImport( Lapack )] private static extern unsafe void ztrtrs_( ref sbyte uplo, ref sbyte trans, ref sbyte diag, ref int n, ref int nrhs, DoubleComplex* a, ref int lda, DoubleComplex* b, ref int ldb, out int info, UIntPtr l1, UIntPtr l2, UIntPtr l3 );
    [DllImport( Lapack )] private static extern unsafe void ctrtrs_( ref sbyte uplo, ref sbyte trans, ref sbyte diag, ref int n, ref int nrhs, FloatComplex* a, ref int lda, FloatComplex* b, ref int ldb, out int info, UIntPtr l1, UIntPtr l2, UIntPtr l3 );

    /// <summary>
    /// Solves op(A) X = B for a non-unit triangular A (n x n, leading dimension lda) in place in B.
    /// Returns LAPACK's info: 0 on success, -i for a bad i-th argument.
    /// </summary>
    /// <exception cref="SingularMatrixException">A has a zero diagonal element.</exception>
    public static unsafe int SolveTriSystem( sbyte uplo, sbyte trans, int n, int nrhs, DoubleDataBlock a, int lda, DoubleDataBlock b, int ldb )
    {
      sbyte diag = (sbyte)'N'; int info;
      // The three trailing UIntPtr values are the hidden lengths, one character each, that
      // gfortran-built LAPACK takes for uplo, trans and diag.
      fixed ( double* pa = a.Data, pb = b.Data )
        dtrtrs_( ref uplo, ref trans, ref diag, ref n, ref nrhs, pa + a.Offset, ref lda, pb + b.Offset, ref ldb, out info, (UIntPtr)1, (UIntPtr)1, (UIntPtr)1 );
      return Checked( info );
    }

    public static unsafe int SolveTriSystem( sbyte uplo, sbyte trans, int n, int nrhs, FloatDataBlock a, int lda, FloatDataBlock b, int ldb )
    {
      sbyte diag = (sbyte)'N'; int info;
      fixed ( float* pa = a.Data, pb = b.Data )
        strtrs_( ref uplo, ref trans, ref diag, ref n, ref nrhs, pa + a.Offset, ref lda, pb + b.Offset, ref ldb, out info, (UIntPtr)1, (UIntPtr)1, (UIntPtr)1 );
      return Checked( info );
    }

    public static unsafe int SolveTriSystem( sbyte uplo, sbyte trans, int n, int nrhs, DoubleComplexDataBlock a, int lda, DoubleComplexDataBlock b, int ldb )
    {
      sbyte diag = (sbyte)'N'; int info;
      fixed ( DoubleComplex* pa = a.Data, pb = b.Data )
        ztrtrs_( ref uplo, ref trans, ref diag, ref n, ref nrhs, pa + a.Offset, ref lda, pb + b.Offset, ref ldb, out info, (UIntPtr)1, (UIntPtr)1, (UIntPtr)1 );
      return Checked( info );
    }

    public static unsafe int SolveTriSystem( sbyte uplo, sbyte trans, int n, int nrhs, FloatComplexDataBlock a, int lda, FloatComplexDataBlock b, int ldb )
    {
      sbyte diag = (sbyte)'N'; int info;
      fixed ( FloatComplex* pa = a.Data, pb = b.Data )
        ctrtrs_( ref uplo, ref trans, ref diag, ref n, ref nrhs, pa + a.Offset, ref lda, pb + b.Offset, ref ldb, out info, (UIntPtr)1, (UIntPtr)1, (UIntPtr)1 );
      return Checked( info );
    }
  }
}
