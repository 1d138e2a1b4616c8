// Stand-in for the absent Core library: a DoubleComplexVector of DoubleComplex elements. Element i lives at
// data_[offset_ + i * stride_]; views made by the Slice and Range indexers share the array.
using System;
using System.Runtime.Serialization;
using System.Text;

namespace CenterSpace.NMath.Core
{
  [Serializable]
  public partial class DoubleComplexVector : ICloneable, ISerializable
  {
    internal DoubleComplex[] data_;
    internal int offset_;
    internal int length_;
    internal int stride_;

    public DoubleComplexVector( int length ) : this( new DoubleComplex[length], 0, length, 1 ) { }

    public DoubleComplexVector( int length, DoubleComplex value ) : this( length )
    {
      for ( int i = 0; i < length; ++i ) data_[i] = value;
    }

    public DoubleComplexVector( params DoubleComplex[] values ) : this( (DoubleComplex[])values.Clone(), 0, values.Length, 1 ) { }

    internal DoubleComplexVector( DoubleComplex[] data, int offset, int length, int stride )
    {
      data_ = data; offset_ = offset; length_ = length; stride_ = stride;
    }

    public DoubleComplexVector( SerializationInfo info, StreamingContext context )
    {
      data_ = (DoubleComplex[])info.GetValue( "Elements", typeof( DoubleComplex[] ) );
      offset_ = 0; length_ = data_.Length; stride_ = 1;
    }

    public void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      info.AddValue( "Elements", ToArray() );
    }

    public int Length { get { return length_; } }
    public int Stride { get { return stride_; } }
    public DoubleComplexDataBlock DataBlock { get { return new DoubleComplexDataBlock( data_, offset_ ); } }

    public DoubleComplex this[int i]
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

    public DoubleComplexVector this[Slice s]
    {
      get
      {
        int count = s.CountFor( length_ );
        if ( count < 0 || ( count > 0 && ( s.First < 0 || s.First + ( count - 1 ) * s.Stride >= length_ ) ) )
          throw new IndexOutOfRangeException( "Slice out of range." );
        return new DoubleComplexVector( data_, offset_ + s.First * stride_, count, stride_ * s.Stride );
      }
      set { this[s].Set( value ); }
    }

    public DoubleComplex[] ToArray()
    {
      DoubleComplex[] a = new DoubleComplex[length_];
      for ( int i = 0; i < length_; ++i ) a[i] = data_[offset_ + i * stride_];
      return a;
    }

    public DoubleComplexVector Clone() { return new DoubleComplexVector( ToArray(), 0, length_, 1 ); }
    object ICloneable.Clone() { return Clone(); }

    public DoubleComplexVector ShallowCopy() { return new DoubleComplexVector( data_, offset_, length_, stride_ ); }

    public void DeepenThisCopy() { data_ = ToArray(); offset_ = 0; stride_ = 1; }

    public DoubleComplexVector Resize( int length )
    {
      DoubleComplex[] a = new DoubleComplex[length];
      for ( int i = 0; i < Math.Min( length, length_ ); ++i ) a[i] = data_[offset_ + i * stride_];
      data_ = a; offset_ = 0; length_ = length; stride_ = 1;
      return this;
    }

    public DoubleComplexVector ResizeAndClear( int length )
    {
      data_ = new DoubleComplex[length]; offset_ = 0; length_ = length; stride_ = 1;
      return this;
    }

    public DoubleComplexVector Set( DoubleComplex value )
    {
      for ( int i = 0; i < length_; ++i ) data_[offset_ + i * stride_] = value;
      return this;
    }

    public DoubleComplexVector Set( DoubleComplexVector v )
    {
      if ( v.Length != length_ ) throw new MismatchedSizeException( "Set: vector lengths differ." );
      for ( int i = 0; i < length_; ++i ) data_[offset_ + i * stride_] = v[i];
      return this;
    }

    public DoubleComplexVector Set( Slice s, DoubleComplex value ) { this[s].Set( value ); return this; }

    public override bool Equals( object obj )
    {
      DoubleComplexVector v = obj as DoubleComplexVector;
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

    private static void Check( DoubleComplexVector a, DoubleComplexVector b )
    {
      if ( a.Length != b.Length )
        throw new MismatchedSizeException( "Vector lengths " + a.Length + " and " + b.Length + " differ." );
    }

    public static DoubleComplexVector Add( DoubleComplexVector a, DoubleComplexVector b ) { Check( a, b ); DoubleComplexVector r = new DoubleComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] + b[i]; return r; }
    public static DoubleComplexVector Subtract( DoubleComplexVector a, DoubleComplexVector b ) { Check( a, b ); DoubleComplexVector r = new DoubleComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] - b[i]; return r; }
    public static DoubleComplexVector Multiply( DoubleComplexVector a, DoubleComplexVector b ) { Check( a, b ); DoubleComplexVector r = new DoubleComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] * b[i]; return r; }
    public static DoubleComplexVector Divide( DoubleComplexVector a, DoubleComplexVector b ) { Check( a, b ); DoubleComplexVector r = new DoubleComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] / b[i]; return r; }
    public static DoubleComplexVector Add( DoubleComplexVector a, DoubleComplex s ) { DoubleComplexVector r = new DoubleComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] + s; return r; }
    public static DoubleComplexVector Subtract( DoubleComplexVector a, DoubleComplex s ) { DoubleComplexVector r = new DoubleComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] - s; return r; }
    public static DoubleComplexVector Multiply( DoubleComplexVector a, DoubleComplex s ) { DoubleComplexVector r = new DoubleComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] * s; return r; }
    public static DoubleComplexVector Divide( DoubleComplexVector a, DoubleComplex s ) { DoubleComplexVector r = new DoubleComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] / s; return r; }
    public static DoubleComplexVector Add( DoubleComplex s, DoubleComplexVector a ) { return Add( a, s ); }
    public static DoubleComplexVector Subtract( DoubleComplex s, DoubleComplexVector a ) { DoubleComplexVector r = new DoubleComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = s - a[i]; return r; }
    public static DoubleComplexVector Multiply( DoubleComplex s, DoubleComplexVector a ) { return Multiply( a, s ); }
    public static DoubleComplexVector Divide( DoubleComplex s, DoubleComplexVector a ) { DoubleComplexVector r = new DoubleComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = s / a[i]; return r; }
    public static DoubleComplexVector Negate( DoubleComplexVector a ) { DoubleComplexVector r = new DoubleComplexVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = -a[i]; return r; }

    public static DoubleComplexVector operator +( DoubleComplexVector a, DoubleComplexVector b ) { return Add( a, b ); }
    public static DoubleComplexVector operator -( DoubleComplexVector a, DoubleComplexVector b ) { return Subtract( a, b ); }
    public static DoubleComplexVector operator *( DoubleComplexVector a, DoubleComplexVector b ) { return Multiply( a, b ); }
    public static DoubleComplexVector operator /( DoubleComplexVector a, DoubleComplexVector b ) { return Divide( a, b ); }
    public static DoubleComplexVector operator +( DoubleComplexVector a, DoubleComplex s ) { return Add( a, s ); }
    public static DoubleComplexVector operator -( DoubleComplexVector a, DoubleComplex s ) { return Subtract( a, s ); }
    public static DoubleComplexVector operator *( DoubleComplexVector a, DoubleComplex s ) { return Multiply( a, s ); }
    public static DoubleComplexVector operator /( DoubleComplexVector a, DoubleComplex s ) { return Divide( a, s ); }
    public static DoubleComplexVector operator +( DoubleComplex s, DoubleComplexVector a ) { return Add( s, a ); }
    public static DoubleComplexVector operator -( DoubleComplex s, DoubleComplexVector a ) { return Subtract( s, a ); }
    public static DoubleComplexVector operator *( DoubleComplex s, DoubleComplexVector a ) { return Multiply( s, a ); }
    public static DoubleComplexVector operator /( DoubleComplex s, DoubleComplexVector a ) { return Divide( s, a ); }
    public static DoubleComplexVector operator -( DoubleComplexVector a ) { return Negate( a ); }
    public static bool operator ==( DoubleComplexVector a, DoubleComplexVector b ) { return ReferenceEquals( a, b ) || ( (object)a != null && a.Equals( b ) ); }
    public static bool operator !=( DoubleComplexVector a, DoubleComplexVector b ) { return !( a == b ); }
    public static DoubleComplexVector operator ++( DoubleComplexVector a ) { return Add( a, (DoubleComplex)1 ); }
    public static DoubleComplexVector operator --( DoubleComplexVector a ) { return Subtract( a, (DoubleComplex)1 ); }

    // The three-argument forms write into result, which may be a view.
    public static void Add( DoubleComplexVector a, DoubleComplexVector b, DoubleComplexVector result ) { result.Set( Add( a, b ) ); }
    public static void Subtract( DoubleComplexVector a, DoubleComplexVector b, DoubleComplexVector result ) { result.Set( Subtract( a, b ) ); }
    public static void Multiply( DoubleComplexVector a, DoubleComplexVector b, DoubleComplexVector result ) { result.Set( Multiply( a, b ) ); }
    public static void Divide( DoubleComplexVector a, DoubleComplexVector b, DoubleComplexVector result ) { result.Set( Divide( a, b ) ); }
    public static void Add( DoubleComplexVector a, DoubleComplex s, DoubleComplexVector result ) { result.Set( Add( a, s ) ); }
    public static void Subtract( DoubleComplexVector a, DoubleComplex s, DoubleComplexVector result ) { result.Set( Subtract( a, s ) ); }
    public static void Multiply( DoubleComplexVector a, DoubleComplex s, DoubleComplexVector result ) { result.Set( Multiply( a, s ) ); }
    public static void Divide( DoubleComplexVector a, DoubleComplex s, DoubleComplexVector result ) { result.Set( Divide( a, s ) ); }
    public static void Add( DoubleComplex s, DoubleComplexVector a, DoubleComplexVector result ) { result.Set( Add( s, a ) ); }
    public static void Subtract( DoubleComplex s, DoubleComplexVector a, DoubleComplexVector result ) { result.Set( Subtract( s, a ) ); }
    public static void Multiply( DoubleComplex s, DoubleComplexVector a, DoubleComplexVector result ) { result.Set( Multiply( s, a ) ); }
    public static void Divide( DoubleComplex s, DoubleComplexVector a, DoubleComplexVector result ) { result.Set( Divide( s, a ) ); }
  }
}
