// Stand-in for the absent Core library: a FloatVector of float elements. Element i lives at
// data_[offset_ + i * stride_]; views made by the Slice and Range indexers share the array.
using System;
using System.Runtime.Serialization;
using System.Text;

namespace CenterSpace.NMath.Core
{
  [Serializable]
  public partial class FloatVector : ICloneable, ISerializable
  {
    internal float[] data_;
    internal int offset_;
    internal int length_;
    internal int stride_;

    public FloatVector( int length ) : this( new float[length], 0, length, 1 ) { }

    public FloatVector( int length, float value ) : this( length )
    {
      for ( int i = 0; i < length; ++i ) data_[i] = value;
    }

    public FloatVector( params float[] values ) : this( (float[])values.Clone(), 0, values.Length, 1 ) { }

    internal FloatVector( float[] data, int offset, int length, int stride )
    {
      data_ = data; offset_ = offset; length_ = length; stride_ = stride;
    }

    public FloatVector( SerializationInfo info, StreamingContext context )
    {
      data_ = (float[])info.GetValue( "Elements", typeof( float[] ) );
      offset_ = 0; length_ = data_.Length; stride_ = 1;
    }

    public void GetObjectData( SerializationInfo info, StreamingContext context )
    {
      info.AddValue( "Elements", ToArray() );
    }

    public int Length { get { return length_; } }
    public int Stride { get { return stride_; } }
    public FloatDataBlock DataBlock { get { return new FloatDataBlock( data_, offset_ ); } }

    public float this[int i]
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

    public FloatVector this[Slice s]
    {
      get
      {
        int count = s.CountFor( length_ );
        if ( count < 0 || ( count > 0 && ( s.First < 0 || s.First + ( count - 1 ) * s.Stride >= length_ ) ) )
          throw new IndexOutOfRangeException( "Slice out of range." );
        return new FloatVector( data_, offset_ + s.First * stride_, count, stride_ * s.Stride );
      }
      set { this[s].Set( value ); }
    }

    public float[] ToArray()
    {
      float[] a = new float[length_];
      for ( int i = 0; i < length_; ++i ) a[i] = data_[offset_ + i * stride_];
      return a;
    }

    public FloatVector Clone() { return new FloatVector( ToArray(), 0, length_, 1 ); }
    object ICloneable.Clone() { return Clone(); }

    public FloatVector ShallowCopy() { return new FloatVector( data_, offset_, length_, stride_ ); }

    public void DeepenThisCopy() { data_ = ToArray(); offset_ = 0; stride_ = 1; }

    public FloatVector Resize( int length )
    {
      float[] a = new float[length];
      for ( int i = 0; i < Math.Min( length, length_ ); ++i ) a[i] = data_[offset_ + i * stride_];
      data_ = a; offset_ = 0; length_ = length; stride_ = 1;
      return this;
    }

    public FloatVector ResizeAndClear( int length )
    {
      data_ = new float[length]; offset_ = 0; length_ = length; stride_ = 1;
      return this;
    }

    public FloatVector Set( float value )
    {
      for ( int i = 0; i < length_; ++i ) data_[offset_ + i * stride_] = value;
      return this;
    }

    public FloatVector Set( FloatVector v )
    {
      if ( v.Length != length_ ) throw new MismatchedSizeException( "Set: vector lengths differ." );
      for ( int i = 0; i < length_; ++i ) data_[offset_ + i * stride_] = v[i];
      return this;
    }

    public FloatVector Set( Slice s, float value ) { this[s].Set( value ); return this; }

    public override bool Equals( object obj )
    {
      FloatVector v = obj as FloatVector;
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

    private static void Check( FloatVector a, FloatVector b )
    {
      if ( a.Length != b.Length )
        throw new MismatchedSizeException( "Vector lengths " + a.Length + " and " + b.Length + " differ." );
    }

    public static FloatVector Add( FloatVector a, FloatVector b ) { Check( a, b ); FloatVector r = new FloatVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] + b[i]; return r; }
    public static FloatVector Subtract( FloatVector a, FloatVector b ) { Check( a, b ); FloatVector r = new FloatVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] - b[i]; return r; }
    public static FloatVector Multiply( FloatVector a, FloatVector b ) { Check( a, b ); FloatVector r = new FloatVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] * b[i]; return r; }
    public static FloatVector Divide( FloatVector a, FloatVector b ) { Check( a, b ); FloatVector r = new FloatVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] / b[i]; return r; }
    public static FloatVector Add( FloatVector a, float s ) { FloatVector r = new FloatVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] + s; return r; }
    public static FloatVector Subtract( FloatVector a, float s ) { FloatVector r = new FloatVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] - s; return r; }
    public static FloatVector Multiply( FloatVector a, float s ) { FloatVector r = new FloatVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] * s; return r; }
    public static FloatVector Divide( FloatVector a, float s ) { FloatVector r = new FloatVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = a[i] / s; return r; }
    public static FloatVector Add( float s, FloatVector a ) { return Add( a, s ); }
    public static FloatVector Subtract( float s, FloatVector a ) { FloatVector r = new FloatVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = s - a[i]; return r; }
    public static FloatVector Multiply( float s, FloatVector a ) { return Multiply( a, s ); }
    public static FloatVector Divide( float s, FloatVector a ) { FloatVector r = new FloatVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = s / a[i]; return r; }
    public static FloatVector Negate( FloatVector a ) { FloatVector r = new FloatVector( a.Length ); for ( int i = 0; i < a.Length; ++i ) r[i] = -a[i]; return r; }

    public static FloatVector operator +( FloatVector a, FloatVector b ) { return Add( a, b ); }
    public static FloatVector operator -( FloatVector a, FloatVector b ) { return Subtract( a, b ); }
    public static FloatVector operator *( FloatVector a, FloatVector b ) { return Multiply( a, b ); }
    public static FloatVector operator /( FloatVector a, FloatVector b ) { return Divide( a, b ); }
    public static FloatVector operator +( FloatVector a, float s ) { return Add( a, s ); }
    public static FloatVector operator -( FloatVector a, float s ) { return Subtract( a, s ); }
    public static FloatVector operator *( FloatVector a, float s ) { return Multiply( a, s ); }
    public static FloatVector operator /( FloatVector a, float s ) { return Divide( a, s ); }
    public static FloatVector operator +( float s, FloatVector a ) { return Add( s, a ); }
    public static FloatVector operator -( float s, FloatVector a ) { return Subtract( s, a ); }
    public static FloatVector operator *( float s, FloatVector a ) { return Multiply( s, a ); }
    public static FloatVector operator /( float s, FloatVector a ) { return Divide( s, a ); }
    public static FloatVector operator -( FloatVector a ) { return Negate( a ); }
    public static bool operator ==( FloatVector a, FloatVector b ) { return ReferenceEquals( a, b ) || ( (object)a != null && a.Equals( b ) ); }
    public static bool operator !=( FloatVector a, FloatVector b ) { return !( a == b ); }
    public static FloatVector operator ++( FloatVector a ) { return Add( a, (float)1 ); }
    public static FloatVector operator --( FloatVector a ) { return Subtract( a, (float)1 ); }

    // The three-argument forms write into result, which may be a view.
    public static void Add( FloatVector a, FloatVector b, FloatVector result ) { result.Set( Add( a, b ) ); }
    public static void Subtract( FloatVector a, FloatVector b, FloatVector result ) { result.Set( Subtract( a, b ) ); }
    public static void Multiply( FloatVector a, FloatVector b, FloatVector result ) { result.Set( Multiply( a, b ) ); }
    public static void Divide( FloatVector a, FloatVector b, FloatVector result ) { result.Set( Divide( a, b ) ); }
    public static void Add( FloatVector a, float s, FloatVector result ) { result.Set( Add( a, s ) ); }
    public static void Subtract( FloatVector a, float s, FloatVector result ) { result.Set( Subtract( a, s ) ); }
    public static void Multiply( FloatVector a, float s, FloatVector result ) { result.Set( Multiply( a, s ) ); }
    public static void Divide( FloatVector a, float s, FloatVector result ) { result.Set( Divide( a, s ) ); }
    public static void Add( float s, FloatVector a, FloatVector result ) { result.Set( Add( s, a ) ); }
    public static void Subtract( float s, FloatVector a, FloatVector result ) { result.Set( Subtract( s, a ) ); }
    public static void Multiply( float s, FloatVector a, FloatVector result ) { result.Set( Multiply( s, a ) ); }
    public static void Divide( float s, FloatVector a, FloatVector result ) { result.Set( Divide( s, a ) ); }
  }
}
