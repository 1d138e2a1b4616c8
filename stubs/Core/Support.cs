// Stand-in for the absent Core library: index ranges, norm types, data blocks and exceptions.
using System;
using System.Runtime.Serialization;

namespace CenterSpace.NMath.Core
{
  public enum Position { End }

  public enum NormType { OneNorm, InfinityNorm }

  /// <summary>Start, count and stride of a view into a vector or a matrix dimension; a slice
  /// set with Position.End runs to the end of whatever it indexes.</summary>
  [Serializable]
  public class Slice
  {
    public int First;
    public int Count;
    public int Stride;
    internal bool ToEnd;

    public static Slice All { get { Slice s = new Slice( 0, 0 ); s.Set( 0, Position.End, 1 ); return s; } }

    public Slice( int start, int count ) : this( start, count, 1 ) { }
    public Slice( int start, int count, int stride ) { First = start; Count = count; Stride = stride; }

    public virtual void Set( int start, int count, int stride ) { First = start; Count = count; Stride = stride; ToEnd = false; }
    public void Set( int start, Position end, int stride ) { First = start; Count = 0; Stride = stride; ToEnd = true; }

    internal int CountFor( int length )
    {
      if ( !ToEnd ) return Count;
      return First >= length ? 0 : ( length - 1 - First ) / Stride + 1;
    }
  }

  /// <summary>Start and (inclusive) end of a view.</summary>
  [Serializable]
  public class Range : Slice
  {
    public Range( int start, int end ) : base( 0, 0 ) { Set( start, end ); }
    public Range( int start, Position end ) : base( 0, 0 ) { Set( start, end, 1 ); }

    public void Set( int start, int end ) { Set( start, end, 1 ); }
    /// <summary>For a range the second number is the (inclusive) end, also through a Slice reference.</summary>
    public override void Set( int start, int end, int stride ) { base.Set( start, Math.Max( ( end - start ) / stride + 1, 0 ), stride ); }
  }

  /// <summary>A backing array and the offset of a view's first element in it.</summary>
  public class DoubleDataBlock { public double[] Data; public int Offset; public DoubleDataBlock( double[] d, int o ) { Data = d; Offset = o; } }
  public class FloatDataBlock { public float[] Data; public int Offset; public FloatDataBlock( float[] d, int o ) { Data = d; Offset = o; } }
  public class DoubleComplexDataBlock { public DoubleComplex[] Data; public int Offset; public DoubleComplexDataBlock( DoubleComplex[] d, int o ) { Data = d; Offset = o; } }
  public class FloatComplexDataBlock { public FloatComplex[] Data; public int Offset; public FloatComplexDataBlock( FloatComplex[] d, int o ) { Data = d; Offset = o; } }

  [Serializable]
  public class NMathException : ApplicationException
  {
    public NMathException() { }
    public NMathException( string s ) : base( s ) { }
    public NMathException( string s, Exception e ) : base( s, e ) { }
    protected NMathException( SerializationInfo info, StreamingContext context ) : base( info, context ) { }
  }

  [Serializable]
  public class MismatchedSizeException : NMathException
  {
    public MismatchedSizeException() { }
    public MismatchedSizeException( string s ) : base( s ) { }
    public MismatchedSizeException( string s, params int[] sizes ) : base( s + ": mismatched sizes " + string.Join( ", ", sizes ) ) { }
    protected MismatchedSizeException( SerializationInfo info, StreamingContext context ) : base( info, context ) { }
  }

  [Serializable]
  public class SingularMatrixException : NMathException
  {
    public SingularMatrixException() { }
    public SingularMatrixException( string s ) : base( s ) { }
    protected SingularMatrixException( SerializationInfo info, StreamingContext context ) : base( info, context ) { }
  }

  [Serializable]
  public class MatrixNotSquareException : NMathException
  {
    public MatrixNotSquareException() { }
    public MatrixNotSquareException( string s ) : base( s ) { }
    public MatrixNotSquareException( string s, int rows, int cols ) : base( s + ": matrix is " + rows + "x" + cols ) { }
    protected MatrixNotSquareException( SerializationInfo info, StreamingContext context ) : base( info, context ) { }
  }

  [Serializable]
  public class InvalidArgumentException : NMathException
  {
    public InvalidArgumentException() { }
    public InvalidArgumentException( string s ) : base( s ) { }
    protected InvalidArgumentException( SerializationInfo info, StreamingContext context ) : base( info, context ) { }
  }
}
