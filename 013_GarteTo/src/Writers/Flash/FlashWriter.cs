/*
 * Writes a single-frame Flash (SWF version 6) movie into the supplied BinaryWriter. StartDocument
 * writes the file header and pushes the base transform. The Define and Draw methods each append
 * one or more tags and return the character ID they defined. PlaceObject2 puts a character on the
 * display list under the current group transform, and EndDocument closes the frame and patches the
 * file length. Most tags reserve a long-form header, write the body, then seek back to fill in the
 * real length, so each tag must be finished before the next one starts; the stream must therefore
 * be seekable.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using GarteTo.Framework;
using GarteTo.Framework.Drawing;

namespace GarteTo.Writers.Flash
{
	/// <summary>
	/// All state (ID counter, transform stack, font cache) lives in the instance and is never
	/// reset, so IDs and cached fonts carry over if one instance is reused.
	/// </summary>
	[ComVisible(true)]
	public class FlashWriter
	{
		/// <summary>
		/// Used by StartDocument when the caller passes an empty size.
		/// </summary>
		private static readonly Vector defaultSize = new Vector(800,600);

		public BinaryWriter BinaryWriter
		{
			get { return binaryWriter; }
		}

		/// <summary>
		/// Random base that GetNextID adds to the counter; it is set once in the constructor.
		/// </summary>
		private ushort seed;
		/// <summary>
		/// Incremented before each use, so the first ID handed out is seed + 1.
		/// </summary>
		private ushort counter;
		/// <summary>
		/// Number of fraction bits in the fixed-point values built by the bit helpers, which gives
		/// the 16.16 numbers used in SWF matrices.
		/// </summary>
		private static readonly int fractialPartLength = 16; 
		/// <summary>
		/// Half the side of the SWF gradient square, which spans -16384 to 16384; the gradient
		/// matrices scale this square onto the shape bounds.
		/// </summary>
		private static readonly int gradientSquare = 16384;

		/// <summary>
		/// The top entry is the current group's transform, which PlaceObject2 applies.
		/// StartDocument pushes the identity, BeginGroup pushes a copy and EndGroup pops. Peek
		/// throws on an empty stack, so StartDocument must run first and groups must be balanced.
		/// </summary>
		Stack transformMatrixes = new Stack();
		/// <summary>
		/// Maps a font name to the boxed ushort ID of its DefineFont2 tag. Style and size are not
		/// part of the key, so fonts that share a name reuse one definition.
		/// </summary>
		Hashtable fontIDs = new Hashtable();
		private BinaryWriter binaryWriter;

		/// <summary>
		/// Only stores the writer; nothing is written until StartDocument.
		/// </summary>
		public FlashWriter( BinaryWriter binaryWriter )
		{
			this.binaryWriter = binaryWriter;

			Random rand = new Random();
			// Random.Next excludes the upper bound, so the seed lies in 0..32766.
			seed =  (ushort)rand.Next( 0, 32767 );
		}

		// public members
		
		public void StartDocument( Vector size )
		{
			// An empty size falls back to 800x600; any other size must have both coordinates
			// positive.
			if ( size.IsEmpty ) size = defaultSize;
			if (size.X <= 0 || size.Y <= 0) 
				throw ExceptionBuilder.ArgumentVectorHasNegativeOrZeroCoordinate( "size" );
			
			// write file header:
			binaryWriter.Write( (byte)0x46 ); //0x46 = 'F'
			binaryWriter.Write( (byte)0x57 ); //0x57 = 'W'
			binaryWriter.Write( (byte)0x53 ); //0x53 = 'S'
			binaryWriter.Write( (byte)0x06 ); //version = 6

			// The four-byte length sits at offset 4, right after the signature and version.
			// EndDocument seeks to that offset and overwrites it.
			uint lengthOfFile = 0;
			binaryWriter.Write( lengthOfFile ); // FileLength placeholder
			
			// FrameSize = SWFRECT
			WriteRECT( new FlashVectorRectangle( Vector.Empty, size ) );


			// write frame header:
			binaryWriter.Write( (ushort)0x100 ); //  FrameRate = Fixed8P8  = 1 frame per second 
			binaryWriter.Write( (ushort)0x1);    //  FrameCount = UI16 = 1 frame (no animation)

			// Base of the transform stack; every group and placement is composed onto this
			// identity matrix.
			transformMatrixes.Push( new Matrix() );
		}
		
		/// <summary>
		/// Writes the ShowFrame and End tags, then stores the whole stream length at absolute
		/// offset 4. This assumes the movie starts at position 0 of the stream.
		/// </summary>
		public void EndDocument()
		{
			binaryWriter.Write( (ushort)0x40 ); // write ShowFrame tag (Length = 0, Type = 1)
			binaryWriter.Write( (ushort)0x0 ); // write End tag (Length = 0, Type = 0)
			
			// Rewrite FileLength UI32
			binaryWriter.Seek( 4, SeekOrigin.Begin );
			binaryWriter.Write( (uint)binaryWriter.BaseStream.Length );
			
			// Returns back to the end of the stream
			binaryWriter.Seek( 0, SeekOrigin.End );
		}

		/// <summary>
		/// Writes a SetBackgroundColor tag (type 9) with its final header at once, because the body
		/// is a fixed three RGB bytes. The long-form header makes the whole tag 9 bytes.
		/// </summary>
		public void DefineBackColorTag( Color color )
		{
            WriteTagHeader( 0x3 /*length of data inside the tag*/, 9 );
			
			// RGB
			WriteRGB( color );
		}

		/// <summary>
		/// Returns the ID of the text tag, which the caller passes to PlaceObject2.
		/// </summary>
		public ushort DrawText( VectorRectangle layoutRect, string text, Font font, Color fontColor, StringAlignment align ) 
		{
			FlashVectorRectangle rect = new FlashVectorRectangle( layoutRect );

			if ( font == null )
				throw ExceptionBuilder.ArgumentNull( "font" );
			rect.ValidateForText();


			ushort fontID = 0;
			// The first use of a font name allocates an ID and writes its DefineFont2 tag ahead of
			// the text tag that refers to it. Later uses read the cached ID back from the
			// Hashtable, where it is stored boxed.
			if ( !fontIDs.Contains(font.Name) )
			{
				fontID = GetNextID();
				fontIDs.Add( font.Name, fontID );
				DefineFont2(font.Name, fontID);
			}
			else
			{
				fontID = Convert.ToUInt16( fontIDs[font.Name] );
			}

			return DefineEditText( rect, text, fontID, font, fontColor, align );
		}

		/// <summary>
		/// Writes a DefineFont2 tag (type 48) that holds only a font name and no glyphs.
		/// </summary>
		public void DefineFont2( string fontName, ushort fontID )
		{
			//  RECORDHEADER
			long startPosition = WriteBulkTagHeader();
			
			binaryWriter.Write( fontID );

			// Eight flag bits in the order listed; only the wide-codes flag is set.
			BitArrayList bitArray = new BitArrayList();
			//Bits		Field						Description
			bitArray.Add( new bool[] { false } );//1	FontFlagsHasLayout	false
			bitArray.Add( new bool[] { false } );//1	FontFlagsShiftJIS	false
			bitArray.Add( new bool[] { false } );//1	FontFlagsSmallText	false
			bitArray.Add( new bool[] { false } );//1	FontFlagsANSI		false
			bitArray.Add( new bool[] { false } );//1	FontFlagsWideOffsets false
			bitArray.Add( new bool[] { true } ); //1	FontFlagsWideCodes	true
			bitArray.Add( new bool[] { false } );//1	FontFlagsItalic		false
			bitArray.Add( new bool[] { false } );//1	FontFlagsBold		false
			
			binaryWriter.Write( bitArray.Compound() );

			//LanguageCode LANGID = 1
			binaryWriter.Write( (byte)1 ); 
			
			// NAME of font
			char[] symbols = fontName.ToCharArray();
			int length1 = symbols.Length;
			binaryWriter.Write( (byte)length1 ); // FontNameLen = length of fontName

			for ( int i = 0; i < length1; ++i ) // write fontName
			{
				binaryWriter.Write( (byte)symbols[i] );
			}

			binaryWriter.Write( (ushort)0x0 ); //NumGlyphs (0)
			
			RewriteTagHeader( startPosition, 48 );// DefineFont2
		}

		/// <summary>
		/// Writes a DefineEditText tag (type 37): a read-only, non-selectable, word-wrapping HTML
		/// field laid out in the rectangle, and returns its new character ID.
		/// </summary>
		private ushort DefineEditText( FlashVectorRectangle layoutRect, string text, ushort fontID, Font font, Color fontColor, StringAlignment align ) 
		{
			if ( font == null )
				throw ExceptionBuilder.ArgumentNull( "font" );

			long startPosition = WriteBulkTagHeader();
			
			// Name ID
			ushort textID = GetNextID();
			binaryWriter.Write( textID );
			
			// Rectangle Bounds
			WriteRECT( layoutRect );
			
			// Flags
			BitArrayList bitArray = new BitArrayList();

			// Sixteen flag bits in the listed order. HasFont, HasTextColor, HasLayout and HasText
			// are what make the font ID, height, color, layout fields and initial text below
			// present in the tag.
			bitArray.Add( new bool[]{true} );  //HasText		= true
			bitArray.Add( new bool[]{true} );  //WordWrap		= true
			bitArray.Add( new bool[]{true} );  //Multiline		= true
			bitArray.Add( new bool[]{false} ); //Password		= false
			bitArray.Add( new bool[]{true} );  //ReadOnly		= true
			bitArray.Add( new bool[]{true} );  //HasTextColor	= true
			bitArray.Add( new bool[]{false} ); //HasMaxLength	= false
			bitArray.Add( new bool[]{true} );  //HasFont		= true
			bitArray.Add( new bool[]{false} ); //HasFontClass	= false
			bitArray.Add( new bool[]{true} );  //AutoSize		= true
			bitArray.Add( new bool[]{true} );  //HasLayout		= true
			bitArray.Add( new bool[]{true} );  //NoSelect		= true
			bitArray.Add( new bool[]{false} ); //Border			= false
			bitArray.Add( new bool[]{false} ); //WasStatic		= false
			bitArray.Add( new bool[]{true} );  //HTML 			= true
			bitArray.Add( new bool[]{false} ); //UseOutlines	= false
			
			binaryWriter.Write( bitArray.Compound() );

			//FontID
			binaryWriter.Write( fontID );
			
			// The point size is converted to the internal unit, then to twips, and truncated to 16
			// bits.
			ushort twipsHeight = (ushort)FlashVector.ConvertToTwips( Unit.Convert( font.SizeInPoints, Unit.Point, Unit.InternalUnit ) );

			binaryWriter.Write( twipsHeight ); // Font size

			WriteRGBA( fontColor ); // Font color

			// SWF align codes are 0 left, 1 right and 2 center, so Far maps to 1 and Center to 2.
			// alignStr feeds the paragraph's HTML attribute.
			byte alignVal = 0;
			string alignStr = string.Empty;
			switch ( align )
			{
				case StringAlignment.Near :
					alignVal = 0;
					alignStr = "left";
					break;
				case StringAlignment.Center :
					alignVal = 2;
					alignStr = "center";
					break;
				case StringAlignment.Far :
					alignVal = 1;
					alignStr = "right";
					break;
			}
			binaryWriter.Write( alignVal ); // Align = align from parameters

			binaryWriter.Write( (ushort)0 ); //LeftMargin in twips = 0
			binaryWriter.Write( (ushort)0 ); //RightMargin in twips = 0
			binaryWriter.Write( (ushort)0 ); //Indent in twips = 0
			binaryWriter.Write( (ushort)0 ); //Leading in twips = 0

			// A single zero byte is an empty null-terminated string.
			binaryWriter.Write( (byte)0 ); //VariableName = empty string
		
			// Write the text the EditText object will display.
			System.Text.StringBuilder htmlString = new System.Text.StringBuilder();
			htmlString.Append( "<p align=\"" );
			htmlString.Append( alignStr );
			htmlString.Append( "\">" );
			// Opening tags for italic, bold and underline follow the paragraph tag; only the
			// paragraph tag is closed.
			if ( font.Italic )
			{
				htmlString.Append( "<i>" );
			}

			if ( font.Bold )
			{
				htmlString.Append( "<b>" );
			}
			
			if ( font.Underline )
			{
				htmlString.Append( "<u>" );
			}

			// The ampersand is replaced first so that the entities added for < and > are not
			// escaped again; for example "a<b" becomes "a&lt;b". Null text yields an empty
			// paragraph.
			if ( text != null )
				htmlString.Append( text.Replace( "&", "&amp;" ).Replace( "<", "&lt;" ).Replace( ">", "&gt;" ) );
			htmlString.Append( "</p>" );

            byte[] symbols = System.Text.Encoding.UTF8.GetBytes( htmlString.ToString() );
			// Text is written as UTF-8 bytes, as version 6 files expect.
			for ( int i = 0; i < symbols.Length; ++i )	//write htmlString
				binaryWriter.Write( symbols[i] );

			binaryWriter.Write( (byte)0 ); // HTML text is a multiline Null Terminated String (STRING).

			RewriteTagHeader( startPosition, 37 ); // DefineEditText

			return textID;
		}

		/// <summary>
		/// Writes the image as a JPEG bitmap tag, then a DefineShape tag (type 32) whose rectangle
		/// is filled with that bitmap, and returns the shape's ID. An empty size uses the image's
		/// own size.
		/// </summary>
		public ushort DrawImage( Image img, Vector location, Vector size )
		{
			if ( img == null )
				throw ExceptionBuilder.ArgumentNull( "img" );

			if ( size.IsEmpty )
				size = new Vector(img.Size);

			// Create Bitmap object
			ushort imageID = GetNextID();
			DefineBitmap( imageID, img);


			// Write Character tag
			long startPosition = WriteBulkTagHeader();
			
			ushort characterID = GetNextID();
			binaryWriter.Write( characterID );

			FlashVectorRectangle bounds = new FlashVectorRectangle( location, size );

			WriteRECT( bounds );		

			// 0x41 is a clipped bitmap fill; the hatch fills use 0x40, which repeats the bitmap.
			binaryWriter.Write( (byte)0x01 );      //FillStyleCount = 1
			binaryWriter.Write( (byte)0x41 );      //FillStyleType = clipped bitmap fill

			binaryWriter.Write( imageID );         //BitmapId

			// These values scale image pixels to the target size in twips. For example, if size.X
			// converts to 2000 twips and the image is 100 pixels wide, scaleX is 20.
			double scaleX = (double)FlashVector.ConvertToTwips(size.X) / img.Width;
			double scaleY = (double)FlashVector.ConvertToTwips(size.Y) / img.Height;

			// A rotation of 0 leaves the scale unchanged with zero skew, and the bitmap is moved
			// to the rectangle's top-left corner.
			WriteMATRIX( scaleX, scaleY, 0, bounds.XMin, bounds.YMin );

			//write shape
			binaryWriter.Write( (byte)0x00 ); // LineStyleCount = 0
			binaryWriter.Write( (byte)0x11 ); // NumFillBits = 1, NumLineBits = 1
			
			BitArrayList bitArray = new BitArrayList(6);
			// Moves to the corner with fill style 0 set to the bitmap and no line. Four relative
			// edges then go right by the width, down by the height, left, and up back to the
			// start.
			bitArray.Add( StyleChange( new FlashVector( location ), true, false ) );
			bitArray.Add( StraightEdge( new FlashVector( bounds.Width, 0 ) ) );
			bitArray.Add( StraightEdge( new FlashVector( 0, bounds.Height ) ) );
			bitArray.Add( StraightEdge( new FlashVector( -bounds.Width, 0 ) ) );
			bitArray.Add( StraightEdge( new FlashVector( 0, -bounds.Height ) ) );
			
			// Six zero bits form the end-of-shape record.
			bitArray.Add( BinaryRadix( 0ul, 6 ) );

			binaryWriter.Write( bitArray.Compound() );

			// writes DefineShape tag
			RewriteTagHeader( startPosition, 32 ); 

			return characterID;
		}

        public ushort DefineShape(Stroke stroke, FlashPath path)
        {
            return DefineShape(VectorRectangle.Empty, stroke, new EmptyFill(), path);
        }

        public ushort DefineShape(VectorRectangle bounds, Stroke stroke, FlashPath path)
        {
            return DefineShape(bounds, stroke, new EmptyFill(), path);
        }

		/// <summary>
		/// Writes a DefineShape tag (type 32) with exactly one fill style and one line style, and
		/// returns its ID. A null fill or stroke becomes the empty kind, which is written as
		/// transparent and switched off in every move record.
		/// </summary>
		public ushort DefineShape( VectorRectangle bounds, Stroke stroke, Fill fill, FlashPath path )
		{
			FlashVectorRectangle rect = new FlashVectorRectangle(bounds);
			
			if ( fill == null ) 
				fill = new EmptyFill();
			if ( stroke == null )
				stroke = new EmptyStroke();

			// For a hatch, this writes the bitmap tag now, before the placeholder header, because
			// tags cannot be nested. A result of 0 means no bitmap.
			ushort bitmapID = CallBitmapPrerequisites( fill );

			long startPosition = WriteBulkTagHeader();
			
			// ID
			ushort shapeID = GetNextID();
			binaryWriter.Write( shapeID );
			
			// RECT
			WriteRECT( rect );		
			
			// Eight-bit values
			// Wrtites count of style. Always 1
			binaryWriter.Write( (byte)0x01 );
			

			// write fill styles
			bool closedState = WriteFillStyles( rect, fill, bitmapID ) && path.IsClose;
			

			// write stroke styles
			binaryWriter.Write( (byte)0x01 ); 
			
			// write stroke
			bool drawBorderState = WriteStrokeStyles( stroke );


			binaryWriter.Write( (byte)0x11 ); // NumFillBits = 1, NumLineBits = 1
			

			int pathRecordLength = path.RecordsLength;
			int pathLength = path.PathLength;
			// The extra slot is for the end record.
			BitArrayList resultArray = new BitArrayList(pathRecordLength + 1);

			// Points are read in order. A move becomes a style-change record carrying the fill and
			// line switches, and a line point becomes a straight edge. A Bezier point is paired
			// with the next point as control and anchor of one curved edge, so i advances by two.
			// Coordinates are written as stored: SWF edges are offsets from the pen, and move-to
			// points are absolute.
			for ( int i = 0; i < pathLength; ++i )
			{
				FlashPathPoint pathPoint = path.Get(i);

				switch( pathPoint.Type )
				{
					case FlashPointType.MovePoint:
						resultArray.Add( StyleChange( path.Get(i).Point, closedState, drawBorderState ) );
						break;
					case FlashPointType.LinePoint:
						resultArray.Add( StraightEdge( path.Get(i).Point ) );
						break;
					case FlashPointType.Bezier:
						++i;
						resultArray.Add( CurvedEdge( path.Get( i-1 ).Point, path.Get( i ).Point ) );
						break;
					default:
						throw FlashExceptionBuilder.UnknownFlashPointType();
				}
			}
			
			//write the epilogue
			resultArray.Add( BinaryRadix( 0ul, 6 ) ); //UB[6] NumFillBits = 0, NumLineBits = 0

			binaryWriter.Write( resultArray.Compound() );

			// rewrite tag header with correct length
			RewriteTagHeader( startPosition, 32 );
			return shapeID;
		}


		/// <summary>
		/// DefineBitmap writes JPEG data with header
		/// JPEG encoding is outlined in the JPEG File Interchange Format.
		/// It uses a common "abbreviated" format for transmitting 
		/// tables (using the JPEG EOI and SOI markers).
		/// </summary>
		/// <param name="bitmapID"></param>
		/// <param name="image"></param>
		private void DefineBitmap(ushort bitmapID, Image image)
		{
			if ( image == null )
				throw ExceptionBuilder.ArgumentNull( "image" );

			long startPosition = WriteBulkTagHeader();
			binaryWriter.Write( bitmapID );
			
			// Writes image to MemoryStream as JPEG and sends to bitmap buffer.
			MemoryStream ms = new MemoryStream();
			// The image is re-encoded as JPEG in memory whatever its source format. The encoder
			// output is then written between an extra start marker and an extra end marker.
			image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg );
			byte[] buffer = ms.ToArray();
			ms.Close();
			binaryWriter.Write( (byte)0xff );  //writes caracters FF D8
			binaryWriter.Write( (byte)0xd8 );
			binaryWriter.Write( buffer );		// writes JPEG image
			binaryWriter.Write( (byte)0xff );  //writes caracters FF D9
			binaryWriter.Write( (byte)0xd9 );



			// DefineBitsJPEG2: the body is the bitmap ID followed by the JPEG bytes.
			RewriteTagHeader( startPosition, 21 ); // DefineBitsJPEG2
		}
		
		/// <summary>
		/// For a HatchFill, paints a 200x200 pattern bitmap, writes it as a JPEG bitmap tag and
		/// returns its ID. Any other fill returns 0, which WriteFillStyles reads as no bitmap.
		/// </summary>
		private ushort CallBitmapPrerequisites( Fill fill )
		{
			if ( fill == null )
				throw ExceptionBuilder.ArgumentNull( "fill" );

			// Creates bitmap background for hatch fill
			if ( fill is HatchFill )
			{
				// The ID is taken before the style check, so an unsupported hatch style still
				// advances the counter even though 0 is returned.
				ushort bitmapID = GetNextID();
				HatchFill hFill = (HatchFill)fill;
				Image img = new Bitmap( 200, 200 ); // create bitmap
				Graphics gr = Graphics.FromImage( img );
				switch( hFill.Style )
				{
					// One line is drawn across the middle (y = 100) over the back color; Vertical
					// rotates this image by 90 degrees.
					case HatchStyle.Horizontal :
					case HatchStyle.Vertical :
						gr.FillRectangle( new SolidBrush( hFill.BackColor ), 0, 0, 200, 200 );
						gr.DrawLine( new Pen( hFill.ForeColor, 1 ) , 0, 100, 200, 100 );					
						if( hFill.Style == HatchStyle.Vertical )
							img.RotateFlip( RotateFlipType.Rotate90FlipNone );
						break;
					// A line is drawn corner to corner from (0,0) to (200,200); BackwardDiagonal
					// rotates it by 90 degrees, which turns it into the other diagonal.
					case HatchStyle.ForwardDiagonal :
					case HatchStyle.BackwardDiagonal :
						gr.FillRectangle( new SolidBrush( hFill.BackColor ), 0, 0, 200, 200 );
						gr.DrawLine( new Pen( hFill.ForeColor, 1 ) , 0, 0, 200, 200 );
						if( hFill.Style == HatchStyle.BackwardDiagonal )
							img.RotateFlip( RotateFlipType.Rotate90FlipNone );
						break;
					default: 
						return 0;	// not implemented
				}

				DefineBitmap( bitmapID, img );

				return bitmapID;
			}

			return 0;
		}

		/// <summary>
		/// Writes the single fill style and returns whether the shape is filled; the result is
		/// false only for EmptyFill. Solid colors use type 0x00 followed by RGBA, gradients go to
		/// the gradient writers, and a hatch uses its bitmap when one exists.
		/// </summary>
		private bool WriteFillStyles( FlashVectorRectangle bounds, Fill fill, ushort bitmapID )
		{
			if ( fill == null )
				throw ExceptionBuilder.ArgumentNull( "fill" );

			// Even an empty fill writes a transparent solid style, because the shape always
			// declares one fill style.
			if ( fill is EmptyFill ) // fill == Empty
			{
				binaryWriter.Write( (byte)0x00 );
				WriteRGBA( Color.Transparent ); 
				
				return false;
			}

			if (fill is SolidFill)
			{
				binaryWriter.Write( (byte)0x00 );
				WriteRGBA( ((SolidFill)fill).Color );
			}
			else if (fill is LinearGradientFill)
			{
				LinearGradientFill hcmFill = (LinearGradientFill)fill;
				WriteLinearGradient( bounds, hcmFill.Colors, hcmFill.Angle );
			}
			else if (fill is MultiGradientFill)
			{
				MultiGradientFill hcmFill = (MultiGradientFill)fill;
				WriteLinearGradient( bounds, hcmFill.Colors, hcmFill.Angle );
			}
			else if (fill is SphericalFill)
			{
				SphericalFill hcmFill = (SphericalFill)fill;
				WriteRadialGradient( bounds, hcmFill.Colors, hcmFill.Delta, hcmFill.Angle );
			}
			else if (fill is HatchFill)
			{
				// A bitmapID of 0 means the hatch style got no bitmap, so the fill falls back to
				// the solid color from GetReplaceColor.
				if ( bitmapID == 0 )
				{
                    binaryWriter.Write((byte)0x00);
                    WriteRGBA(fill.GetReplaceColor());
				}
				else
				{
					HatchFill hHcm = (HatchFill)fill;
					// 0x40 is a repeating bitmap fill, placed with scale 1, no rotation and no
					// offset.
					binaryWriter.Write( (byte)0x40 );
					binaryWriter.Write( bitmapID );
					WriteMATRIX( 1, 1, 0, 0, 0);
				}
			}
			else 
			{
				// Any other fill kind is approximated by its replacement color.
				binaryWriter.Write( (byte)0x00 );
				WriteRGBA( fill.GetReplaceColor() );
			}
			return true;
		}
		

		/// <summary>
		/// Writes the single line style (16-bit width, then RGBA) and returns whether a line is
		/// drawn. EmptyStroke gives width 0, transparent and false; only SimpleStroke is otherwise
		/// accepted.
		/// </summary>
		private bool WriteStrokeStyles( Stroke stroke )
		{
            if (stroke == null)
                throw ExceptionBuilder.ArgumentNull("stroke");

            Pen pen = stroke.CreatePen();

            if (stroke is EmptyStroke)
            {
                binaryWriter.Write((ushort)0x0);
                WriteRGBA(Color.Transparent);
                return false;
            }

            if (stroke is SimpleStroke)
            {
                // The width goes from pixels to the internal unit to twips and is truncated to 16
                // bits.
                ushort strokeWidth = (ushort)FlashVector.ConvertToTwips(Unit.Convert(stroke.Width, Unit.Pixel, Unit.InternalUnit));
                binaryWriter.Write(strokeWidth);
                WriteRGBA(pen.Color);
            }
            else
            {
                throw ExceptionBuilder.NotImplementedFor(stroke.GetType().FullName);
            }

            return true;
		}

		/// <summary>
		/// Writes a radial fill (type 0x12) whose center is pushed along the angle by delta times
		/// half the diagonal. Example: width 300, height 400, angle 0 and delta 0.5 give diag 500,
		/// xDelta 125 and yDelta 0. Then rad is the root of 325 squared plus 150 squared, about
		/// 358, scale is about 0.0218, and the center moves 125 to the right.
		/// </summary>
		private void WriteRadialGradient( FlashVectorRectangle bounds, GradientColorCollection colors, double delta, double angle  )
		{
			if ( colors == null )
				throw ExceptionBuilder.ArgumentNull( "colors" );

			binaryWriter.Write( (byte)0x12 );    // Fill Type: 12 Radial gradict fill

			
			double diag = Math.Sqrt( bounds.Height * bounds.Height + bounds.Width * bounds.Width );
			double angleInRadians = angle * Math.PI / 180;
			double xDelta = (diag / 2) * Math.Cos( angleInRadians ) * delta;
			double yDelta = (diag / 2) * Math.Sin( angleInRadians ) * delta;
			double rad = Math.Sqrt( Math.Pow( bounds.Height/2 + Math.Abs(xDelta), 2 ) + Math.Pow( bounds.Width/2 + Math.Abs(yDelta), 2 ) );

			// Dividing by the half side of the gradient square puts the square's edge at radius
			// rad.
			double scale = rad / gradientSquare;

			long x = bounds.CenterX + (long)xDelta;
			long y = bounds.CenterY + (long)yDelta;

			WriteMATRIX( scale, scale, angle, x, y); // SWFMatrix : translate, rotate and scale the Gradient object

			WriteGRADIENT( colors ); // 4.5 SWFGradient : 
		}

		/// <summary>
		/// Writes a linear fill (type 0x10) centered on the bounds. The 32768-wide gradient square
		/// is scaled to the bounds, so a width of 8192 gives an x scale of 0.25, and it is rotated
		/// by the angle.
		/// </summary>
		private void WriteLinearGradient( FlashVectorRectangle bounds, GradientColorCollection colors, double angle )
		{

			if ( colors == null )
				throw ExceptionBuilder.ArgumentNull( "colors" );

			binaryWriter.Write( (byte)0x10);     // Fill Type: 10 Linier gradict fill


			double x1 = bounds.Width / (double)( gradientSquare * 2 );
			double y1 = bounds.Height / (double)( gradientSquare * 2 );

			long x2 = bounds.CenterX;
			long y2 = bounds.CenterY;

			WriteMATRIX( x1, y1, angle, x2, y2 ); // SWFMatrix 

			WriteGRADIENT( colors ); // 4.5 SWFGradient : 
			
		}

		/// <summary>
		/// Writes a PlaceObject2 tag (type 26). The character ID is also used as its depth.
		/// </summary>
		public void PlaceObject2( ushort characterID, Matrix transform )
		{
			if ( transform == null )
				throw ExceptionBuilder.ArgumentNull( "transform" );

			// write PlaceObject2 Tag header
			long startPosition = WriteBulkTagHeader();

			// first byte align with flags
			binaryWriter.Write( (byte)0x06 );  

			//depth
			binaryWriter.Write( characterID );

			// char ID
			binaryWriter.Write( characterID );

			// Transform SWFMatrix
			// Matrix in the format:
			//	 [ m11	m21	 ]
			//	 [ m12	m22	 ]
			//	 [ dx	dy	 ]
			Matrix finalMatrix = ((Matrix)transformMatrixes.Peek()).Clone();
			finalMatrix.Multiply( transform );
			// Elements holds m11, m12, m21, m22, dx, dy. Only the translation is converted to
			// twips; scale and skew are written as fixed point.
			float[] elements = finalMatrix.Elements;

			double xScale = elements[0];//.m11;
			double yScale = elements[3];//.m22;
			double xRotate = elements[1];//.m12;
			double yRotate = elements[2];//.m21;
			long xTranslate = FlashVector.ConvertToTwips ( elements[4] );//.dx;
			long yTranslate = FlashVector.ConvertToTwips ( elements[5] );//.dy;

			WriteMATRIX( xScale, yScale, xRotate, yRotate, xTranslate, yTranslate );


			RewriteTagHeader( startPosition, 26 ); // PlaceObject2
		}

		public void PlaceObject2( ushort characterID )
		{
			PlaceObject2( characterID, new Matrix(1,0,0,1,0,0) ); // identity matrix
		}


		/// <summary>
		/// Later Transform calls change only this copy, until EndGroup drops it and restores the
		/// enclosing matrix.
		/// </summary>
		public void BeginGroup()
		{
			transformMatrixes.Push( ((Matrix)transformMatrixes.Peek()).Clone() );
		}

		public void EndGroup()
		{
			// Popping the base matrix pushed by StartDocument empties the stack, and later Peek
			// calls then throw.
			transformMatrixes.Pop();
		}

		/// <summary>
		/// Multiply prepends, so m takes effect before the transforms already accumulated in this
		/// group.
		/// </summary>
		public void Transform( Matrix m )
		{
			if ( m == null )
				throw ExceptionBuilder.ArgumentNull( "m" );

			Matrix topMatrix = (Matrix)transformMatrixes.Pop();
			topMatrix.Multiply( m );
			transformMatrixes.Push( topMatrix );
		}

		public void Clip( VectorRectangle rect )
		{
		}

		/// <summary>
		/// Creates a transform matrix.
		/// </summary>
		/// <param name="xScale"></param>
		/// <param name="yScale"></param>
		/// <param name="rotation"> In degrees. </param>
		/// <param name="xTranslate"></param>
		/// <param name="yTranslate"></param>
		private void WriteMATRIX( double xScale, double yScale, double rotation, long xTranslate, long yTranslate )
		{

			double radRotationAngle = ( Math.PI * rotation ) / 180;

			// For 90 degrees, the scale terms drop to about zero and the skew terms become xScale
			// and -yScale.
			double angleXScale = xScale * Math.Cos( radRotationAngle );
			double angleYScale = yScale * Math.Cos( radRotationAngle );
			double angleXRotate = xScale * Math.Sin( radRotationAngle );
			double angleYRotate =     -1 * yScale * Math.Sin( radRotationAngle );

			WriteMATRIX( angleXScale, angleYScale, angleXRotate, angleYRotate, xTranslate, yTranslate );
		}

		/// <summary>
		/// Always sets the has-scale and has-rotate flags. Each scale or skew pair shares one 5-bit
		/// bit count and is written as 16.16 fixed point; the translation pair is written as
		/// integers under its own count.
		/// </summary>
		private void WriteMATRIX( double xScale, double yScale, double xRotate, double yRotate, long xTranslate, long yTranslate )
		{

			BitArrayList bitArray = new BitArrayList();

			bitArray.Add( new bool[]{true} );
			bitArray.Add( GetMinRecord( xScale, yScale ) );
			bitArray.Add( new bool[]{true} );
			bitArray.Add( GetMinRecord( xRotate, yRotate ) );
			bitArray.Add( GetMinRecord( true, xTranslate, yTranslate ) );

			binaryWriter.Write( bitArray.Compound() );
		}

		private void WriteGRADIENT( GradientColorCollection colors )
		{
			if ( colors == null )
				throw ExceptionBuilder.ArgumentNull( "colors" );

			// At most the first 8 colors are written. Each ratio is Portion times 255, truncated,
			// so 0.5 becomes 127.
			int count = colors.Count > 8 ? 8 : colors.Count;
			binaryWriter.Write( (byte)count );
			
			for ( int i = 0; i < count; ++i)
			{
				double ratio = colors[i].Portion * 0xFF;
				binaryWriter.Write( (byte)ratio );
				WriteRGBA( colors[i].Color );
			}
		}

		private void WriteRGB( Color color )
		{
			binaryWriter.Write( color.R );
			binaryWriter.Write( color.G );
			binaryWriter.Write( color.B );
		}

		private void WriteRGBA( Color color )
		{
			binaryWriter.Write( color.R );
			binaryWriter.Write( color.G );
			binaryWriter.Write( color.B );
			binaryWriter.Write( color.A );
		}

		private void WriteRECT( FlashVectorRectangle rect )
		{
			BitArrayList bitArray = new BitArrayList();
			// One 5-bit bit count, then Xmin, Xmax, Ymin, Ymax as signed values of that width.
			bitArray.Add( GetMinRecord(true, rect.XMin, rect.XMax, rect.YMin, rect.YMax) );
			binaryWriter.Write( bitArray.Compound() );
		}

		#region BIT UTILS

		/// <summary>
		/// Type flag 1 and straight flag 0, then bits minus 2 in 4 bits, then control and anchor
		/// offsets that share that width.
		/// </summary>
		private BitArray CurvedEdge( FlashVector control, FlashVector anchor )
		{
			BitArrayList bitArray = new BitArrayList();

			bitArray.Add( new bool[]{true,false} );
			bitArray.Add( GetMinRecord( false, control.X, control.Y, anchor.X, anchor.Y ) );
			return bitArray.Merge();
		}

		/// <summary>
		/// The general-line flag is always set, so both deltas are written even when one is zero.
		/// </summary>
		private BitArray StraightEdge( FlashVector to )
		{
			BitArrayList bitArray = new BitArrayList();

			int numBits = GetMinBitsLength( to.X, to.Y );
			bitArray.Add( new bool[]{true,true} );
			bitArray.Add( BinaryRadix( (long)numBits - 2, 4 ) ); 
			bitArray.Add( new bool[]{true} );
			bitArray.Add( BinaryRadix( to.X, numBits ) );
			bitArray.Add( BinaryRadix( to.Y, numBits ) );

			return bitArray.Merge();
		}

		/// <summary>
		/// The six flags are, in order: edge type 0, no new styles, line change, no fill 1, fill 0
		/// change, move-to. Then come the absolute move point with a 5-bit count, and the one-bit
		/// fill style 0 and line style indices.
		/// </summary>
		private BitArray StyleChange( FlashVector to, bool doFill, bool doStroke )
		{
			BitArrayList bitArray = new BitArrayList();

			bitArray.Add( new bool[]{false, false, true, false, true, true} );

			bitArray.Add( GetMinRecord( true, to.X, to.Y ) );

			bitArray.Add( new bool[]{doFill, doStroke} );

			return bitArray.Merge();
		}

		#endregion

		#region TAG UTILS


		/// <summary>
		/// Reserves six zero bytes for a long-form header (16-bit code, 32-bit length) and returns
		/// where the body starts, for RewriteTagHeader.
		/// </summary>
		private long WriteBulkTagHeader()
        {
			binaryWriter.Write((ushort)0);
            binaryWriter.Write((uint)0);
            return binaryWriter.BaseStream.Position;
        }

        private void RewriteTagHeader( long startPosition, short tagType )
        {
			// Seeking back by the body length plus 6 lands on the placeholder: a body from 106 to
			// 116 gives length 10 and a seek of -16, to 100. Any tag written in between would be
			// counted as part of this body.
			uint bodyLength = (uint)( binaryWriter.BaseStream.Position - startPosition );
			binaryWriter.Seek( (int)( -1 * bodyLength - (long)6 ), SeekOrigin.Current );

            WriteTagHeader( bodyLength, tagType );

			binaryWriter.Seek( 0, SeekOrigin.End );
		}

        private void WriteTagHeader( uint bodyLength, short tagType )
        {
			// The type goes in the upper 10 bits and 0x3F in the length field, which signals that
			// a 32-bit length follows; type 32 gives 0x083F.
			ushort tag = (ushort)( tagType << 6 ); // 4.1.2 Tag Format
			tag |= 0x3F;
			binaryWriter.Write( tag );
			binaryWriter.Write( bodyLength );
		}

		#endregion

		#region ADD-ON BITS

		private static BitArray BinaryRadix( double input )
		{
			BitArrayList bitArray = new BitArrayList(2);

			bitArray.Add( BinaryRadix( (long)Math.Abs( input ) ) );
			bitArray.Add( FractialPart( input ) );

			BitArray outputArray = bitArray.Merge();
				
			if ( input < 0 )
				Negate( outputArray );

			return outputArray;
		}

		/// <summary>
		/// Magnitude in the fewest bits, with a sign flag added at the highest index. With index 0
		/// first, -5 gives 1,0,1 and then 1.
		/// </summary>
		private static BitArray BinaryRadix( long input )
		{
			BitArray array = BinaryRadix( (ulong)Math.Abs(input) );
			int length = array.Length;
			BitArray retArray = new BitArray( length + 1 );
			for ( short i = 0; i < length; ++i )
				retArray.Set( i, (bool)array[i] );
			retArray.Set( length, (input < 0 ? true : false) );

			return retArray;
		}

		/// <summary>
		/// Index 0 holds the least significant bit and 0 yields one false bit; 6 gives 0,1,1.
		/// </summary>
		private static BitArray BinaryRadix( ulong input )
		{
			ulong numBits = input;
			short bitCounter = 0;
			while ( numBits > 0 )
			{
				numBits /= 2;
				bitCounter++;
			}
			BitArray outputArray = new BitArray( ( bitCounter != 0 ) ? bitCounter : 1, false );
			
			int counter = 0;
			while ( input > 0 ) 
			{
				bool bit = ( ( input & 1 ) == 1 );
				outputArray.Set( counter, bit );
				input >>= 1;
				counter++;
			}

			return outputArray;
		}

		/// <summary>
		/// Fixed-point value of exactly length bits: length minus 16 integer bits and 16 fraction
		/// bits, negated as a whole for negative input. GetMinBitsLength for doubles always returns
		/// at least 18, so GetMinRecord meets this minimum.
		/// </summary>
		private static BitArray BinaryRadix( double input, int length )
		{
			BitArrayList bitArray = new BitArrayList(2);

			if ( length < fractialPartLength + 2 )
				throw ExceptionBuilder.ArgumentLessLimitation( "length", (fractialPartLength + 2) ); // 2 is minimal length of not fractional part

			bitArray.Add( BinaryRadix( (long)Math.Abs( input ), length-fractialPartLength ) );
			bitArray.Add( FractialPart( input ) );

			BitArray outputArray = bitArray.Merge();
				
			if ( input < 0 )
				Negate( outputArray );

			return outputArray;
		}

		/// <summary>
		/// Repeated doubling stores the i-th fraction bit at index 15 - i, so 0.75 sets indices 15
		/// and 14. Bits below 2 to the -16 are dropped.
		/// </summary>
		private static BitArray FractialPart( double input )
		{
			double numBits = Math.Abs( input );
			double fraction = numBits - (long)numBits;
			BitArray bitArray = new BitArray( fractialPartLength, false );

			for ( int i = 0; i < fractialPartLength; ++i )
			{
				fraction *= 2;
				if ( fraction >= 1 )
				{
					bitArray.Set( fractialPartLength - 1 - i, true );
					fraction--;
				}
			}
			
			return bitArray;
		}

		/// <summary>
		/// Two's complement in place, with index 0 least significant: bits up to the lowest set bit
		/// are kept and all higher bits flip. For example, 6 stored as 0,1,1,0 becomes 0,1,0,1,
		/// which is 10, that is -6 in four bits. An all-zero array stays unchanged.
		/// </summary>
		private static void Negate( BitArray arg )
		{
			if ( arg == null ) 
				return;

			int length = arg.Length;
			bool first = !arg[0];

			for ( int i = 1; i < length; ++i )
			{
				if ( first )
					first = !arg[i];
				else
					arg[i] = !arg[i];
			}
		}

		private static BitArray BinaryRadix( long input, int length )
		{
			// Adding 2 to the power length lets a negative value wrap to its bit pattern, and only
			// the low length bits are kept: -3 in 4 bits gives 13, that is 1101.
			return BinaryRadix( (ulong)( 1 << length ) + (ulong)input, length );
		}

		private static BitArray BinaryRadix( ulong input, int length )
		{
			BitArray bitArray = new BitArray( length, false );
			bool bit = false;
			for ( int i = 0; input > 0 && i < length; input >>= 1, ++i )
			{
				bit = ( ( input & 1 ) == 1 );
				bitArray.Set( i, bit );
			}
			return bitArray;
		}

		/// <summary>
		/// Mode true writes the count in 5 bits (rectangles, translations, move-to); mode false
		/// writes the count minus 2 in 4 bits (curved edges). Every value then follows in two's
		/// complement at that shared width.
		/// </summary>
		private static BitArray GetMinRecord( bool mode, params long[] args )
		{
			BitArrayList bitArray = new BitArrayList();
			int numBits = GetMinBitsLength( args );
			
			if ( mode )
				bitArray.Add( BinaryRadix( numBits, 5 ) );
			else
				bitArray.Add( BinaryRadix(numBits - 2, 4 ) );
			
			int count = args.Length;
			for ( int i = 0; i < count; ++i )
				bitArray.Add( BinaryRadix( args[i], numBits ) );

			return bitArray.Merge();
		}

		private static BitArray GetMinRecord( params double[] args )
		{
			BitArrayList bitArray = new BitArrayList();
			int numBits = GetMinBitsLength( args );

			bitArray.Add( BinaryRadix( numBits, 5 ) );
			
			int count = args.Length;
			for ( int i = 0; i < count; ++i )
				bitArray.Add( BinaryRadix( args[i], numBits ) );

			return bitArray.Merge();
		}


		/// <summary>
		/// Bit length of the largest magnitude plus one sign bit, with 0 counted as one bit. The
		/// values 5 and -12 need 3 and 4 bits, so the result is 5; all zeros give 2.
		/// </summary>
		private static int GetMinBitsLength( params long[] args )
		{
			int maxLength = 0;
			int numBits = 0;
			long numLongs = 0;
			int length = args.Length;

			for ( int i = 0; i < length; ++i )
			{
				numBits = 0;
				numLongs = 1;
				if ( args[i] != 0 )
					numLongs = Math.Abs( args[i] );
				while ( numLongs > 0 )
				{
					numLongs >>= 1;
					numBits++;
				}
				if ( maxLength < numBits )
					maxLength = numBits;
			}
			return maxLength + 1;
		}

		private static int GetMinBitsLength( params double[] args )
		{
			long[] longsArgs = new long[args.Length];
			for ( int i = 0; i < args.Length; ++i )
				longsArgs[i] = (long)args[i];

			// Only the truncated integer part is measured, so 1.5 counts as 1 and the result is 2
			// + 16 = 18.
			return GetMinBitsLength( longsArgs ) + fractialPartLength;
		}
		#endregion

		/// <summary>
		/// Returns seed + counter wrapped to 16 bits and skips 0. This keeps 0 apart from every
		/// real ID, since WriteFillStyles treats 0 as no bitmap.
		/// </summary>
		private ushort GetNextID()
		{
			++counter;
			ushort retVal = (ushort)( seed + counter );
			if ( retVal == 0 ) 
			{
				++counter; ++retVal;
			}
			return retVal;
		}
	}
}
