// Stand-in for the absent Core library: a DoubleVector of double elements. Element i lives at
// data_[offset_ + i * stride_]; views made by the Slice and Range indexers share the array.
using System;
using System.Runtime.Serialization;
using System.Text;

namespace CenterSpace.NMath.Core
{
  [Serializable]
  public partial class DoubleVector : ICloneable, ISerializable
  {
    internal double[] data_;
    internal int offset_;
    internal int length_;
    internal int stride_;

    public DoubleVector( int length ) : this( new double[length], 0, length, 1 ) { }

    public DoubleVector( int length, double value ) : this( length )
    {
      for ( int i = 0; i < length; ++i ) data_[i] = value;
    }

    public DoubleVector( params double[] values ) : this( (double[])values.Clone(), 0, values.Length, 1 ) { }

    internal DoubleVector( double[] data, int offset, int length, int stride )
    {
      data_ = data; offset_ = offset; length_ = length; stride_ = stride;
    }

    public DoubleVector( SerializationInfo info, StreamingContext context )
    {
      data_ = (double[])info.GetValue( "Elements", typeof( double[] ) );
      offset_ = 0; length_ = data_.Length; stride_ = 1;
    }

    public void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      info.AddValue( "Elements", ToArray() );
    }

    public int Length { get { return length_; } }
    public int Stride { get { return stride_; } }
    public DoubleDataBlock DataBlock { get { return new DoubleDataBlock( data_, offset_ ); } }

    public double this[int i]
    {
      get
      {
        if ( i < 0 || i >= length_ ) throw new IndexOutOfRangeException( "Vector index " + i + " out of range." );
        return data_[offset_ + i * stride_];
      }
      set
      {
        if ( i < 0 || i >= length_ ) throw new IndexOutOfRangeException( "Vector index " + i + " out of range." );
        data_[offset_ + i * stride_] = value;
      }
    }

    public DoubleVector this[Slice s]
    {
      get
      {
        int count = s.CountFor( length_ );
        if ( count < 0 || ( count > 0 && ( s.First < 0 || s.First + ( count - 1 ) * s.Stride >= length_ ) ) )
          throw new IndexOutOfRangeException( "Slice out of range." );
        return new DoubleVector( data_, offset_ + s.First * stride_, count, stride_ * s.Stride );
      }
      set { this[s].Set( value ); }
    }

    public double[] ToArray()
    {
      double[] a = new double[length_];
      for ( int i = 0; i < length_; ++i ) a[i] = data_[offset_ + i * stride_];
      return a;
    }

    public DoubleVector Clone() { return new DoubleVector( ToArray(), 0, length_, 1 ); }
    object ICloneable.Clone() { return Clone(); }

    public DoubleVector ShallowCopy() { return new DoubleVector( data_, offset_, length_, stride_ ); }

    public void DeepenThisCopy() { data_ = ToArray(); offset_ = 0; stride_ = 1; }

    public DoubleVector Resize( int length )
    {
      double[] a = new double[length];
      for ( int i = 0; i < Math.Min( length, length_ ); ++i ) a[i] = data_[offset_ + i * stride_];
      data_ = a; offset_ = 0; length_ = length; stride_ = 1;
      return this;
    }

    public DoubleVector ResizeAndClear( int length )
    {
      data_ = new double[length]; offset_ = 0; length_ = length; stride_ = 1;
      return this;
    }

    public DoubleVector Set( double value )
    {
      for ( int i = 0; i < length_; ++i ) data_[offset_ + i * stride_] = value;
      return this;
    }

    public DoubleVector Set( DoubleVector v )
    {
      if ( v.Length != length_ ) throw new MismatchedSizeException( "Set: vector lengths differ." );
      for ( int i = 0; i < length_; ++i ) data_[offset_ + i * stride_] = v[i];
      return this;
    }

    public DoubleVector Set( Slice s, double value ) { this[s].Set( value ); return this; }

    public override bool Equals( object obj )
    {
      DoubleVector v = obj as DoubleVector;
      if ( (object)v == null || v.Length != length_ ) return false;
      for ( int i = 0; i < length_; ++i ) if ( !this[i].Equals( v[i] ) ) return false;
      return true;
    }

    public override int GetHashCode()
    {
      int h = length_;
      for ( int i = 0; i < length_; ++i ) h = h * 31 + this[i].GetHashCode();
      return h;
    }

    public override string ToString() { return ToString( "G" ); }

    public string ToString( string format )
    {
      StringBuilder sb = new StringBuilder( "[" );
      for ( int i = 0; i < length_; ++i ) sb.Append( ( i > 0 ? " " : "" ) + this[i].ToString( format ) );
      return sb.Append( "]" ).ToString();
    }

    private static void Check( DoubleVector a, DoubleVector b )
    {
      if ( a.Length != b.Length )
        throw new MismatchedSizeException( "Vector lengths " + a.Length + " and " + b.Length + " differ." );
    }

    public static DoubleVector Add( DoubleVector a, DoubleVector b ) { Check( a, b ); DoubleVector r = new DoubleVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] + b[i]; return r; }
    public static DoubleVector Subtract( DoubleVector a, DoubleVector b ) { Check( a, b ); DoubleVector r = new DoubleVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] - b[i]; return r; }
    public static DoubleVector Multiply( DoubleVector a, DoubleVector b ) { Check( a, b ); DoubleVector r = new DoubleVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] * b[i]; return r; }
    public static DoubleVector Divide( DoubleVector a, DoubleVector b ) { Check( a, b ); DoubleVector r = new DoubleVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] / b[i]; return r; }
    public static DoubleVector Add( DoubleVector a, double s ) { DoubleVector r = new DoubleVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] + s; return r; }
    public static DoubleVector Subtract( DoubleVector a, double s ) { DoubleVector r = new DoubleVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] - s; return r; }
    public static DoubleVector Multiply( DoubleVector a, double s ) { DoubleVector r = new DoubleVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] * s; return r; }
    public static DoubleVector Divide( DoubleVector a, double s ) { DoubleVector r = new DoubleVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] / s; return r; }
    public static DoubleVector Add( double s, DoubleVector a ) { return Add( a, s ); }
    public static DoubleVector Subtract( double s, DoubleVector a ) { DoubleVector r = new DoubleVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = s - a[i]; return r; }
    public static DoubleVector Multiply( double s, DoubleVector a ) { return Multiply( a, s ); }
    public static DoubleVector Divide( double s, DoubleVector a ) { DoubleVector r = new DoubleVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = s / a[i]; return r; }
    public static DoubleVector Negate( DoubleVector a ) { DoubleVector r = new DoubleVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = -a[i]; return r; }

    public static DoubleVector operator +( DoubleVector a, DoubleVector b ) { return Add( a, b ); }
    public static DoubleVector operator -( DoubleVector a, DoubleVector b ) { return Subtract( a, b ); }
    public static DoubleVector operator *( DoubleVector a, DoubleVector b ) { return Multiply( a, b ); }
    public static DoubleVector operator /( DoubleVector a, DoubleVector b ) { return Divide( a, b ); }
    public static DoubleVector operator +( DoubleVector a, double s ) { return Add( a, s ); }
    public static DoubleVector operator -( DoubleVector a, double s ) { return Subtract( a, s ); }
    public static DoubleVector operator *( DoubleVector a, double s ) { return Multiply( a, s ); }
    public static DoubleVector operator /( DoubleVector a, double s ) { return Divide( a, s ); }
    public static DoubleVector operator +( double s, DoubleVector a ) { return Add( s, a ); }
    public static DoubleVector operator -( double s, DoubleVector a ) { return Subtract( s, a ); }
    public static DoubleVector operator *( double s, DoubleVector a ) { return Multiply( s, a ); }
    public static DoubleVector operator /( double s, DoubleVector a ) { return Divide( s, a ); }
    public static DoubleVector operator -( DoubleVector a ) { return Negate( a ); }
    public static bool operator ==( DoubleVector a, DoubleVector b ) { return ReferenceEquals( a, b ) || ( (object)a != null && a.Equals( b ) ); }
    public static bool operator !=( DoubleVector a, DoubleVector b ) { return !( a == b ); }
    public static DoubleVector operator ++( DoubleVector a ) { return Add( a, (double)1 ); }
    public static DoubleVector operator --( DoubleVector a ) { return Subtract( a, (double)1 ); }

    // The three-argument forms write into result, which may be a view.
    public static void Add( DoubleVector a, DoubleVector b, DoubleVector result ) { result.Set( Add( a, b ) ); }
    public static void Subtract( DoubleVector a, DoubleVector b, DoubleVector result ) { result.Set( Subtract( a, b ) ); }
    public static void Multiply( DoubleVector a, DoubleVector b, DoubleVector result ) { result.Set( Multiply( a, b ) ); }
    public static void Divide( DoubleVector a, DoubleVector b, DoubleVector result ) { result.Set( Divide( a, b ) ); }
    public static void Add( DoubleVector a, double s, DoubleVector result ) { result.Set( Add( a, s ) ); }
    public static void Subtract( DoubleVector a, double s, DoubleVector result ) { result.Set( Subtract( a, s ) ); }
    public static void Multiply( DoubleVector a, double s, DoubleVector result ) { result.Set( Multiply( a, s ) ); }
    public static void Divide( DoubleVector a, double s, DoubleVector result ) { result.Set( Divide( a, s ) ); }
    public static void Add( double s, DoubleVector a, DoubleVector result ) { result.Set( Add( s, a ) ); }
    public static void Subtract( double s, DoubleVector a, DoubleVector result ) { result.Set( Subtract( s, a ) ); }
    public static void Multiply( double s, DoubleVector a, DoubleVector result ) { result.Set( Multiply( s, a ) ); }
    public static void Divide( double s, DoubleVector a, DoubleVector result ) { result.Set( Divide( s, a ) ); }
  }
}
