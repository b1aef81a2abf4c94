/*
 * Size limits for EPD display graphics, plus plain data holders for a bitmap's id, dimensions and
 * pixel bytes, and for total, current and offset lengths.
 */
namespace Sylenix.EpdReader.Extensions;

public class EpdGraphicsHelper
{
    public const int TRUDOSE_MAX_DISPLAY_CHAR_COUNT = 36;
    public const int MAX_CHUNK_SIZE = 160;
    public const int MAX_GRAPHIC_WIDTH = 112;
    public const int MAX_GRAPHIC_HEIGHT = 24;
    public const int MAX_GRAPHIC_PIXELS = 2688;
    /// <summary>
    /// 336 is the 2688 pixels divided by eight, which matches one bit per pixel.
    /// </summary>
    public const int MAX_GRAPHIC_BYTES = 336;
}

public class GraphicBitmapData
{
    /// <summary>
    /// Data is left null here, and the size defaults to the WearerName id at 0 by 0.
    /// </summary>
    public GraphicBitmapData()
    {
        Size = new GraphicBitmapSize(GraphicId.WearerName, 0, 0);
    }

    public GraphicBitmapData(GraphicBitmapSize size, byte[] data)
    {
        Size = size;
        // Copies into a new array so that later changes to the caller's array don't reach this
        // instance. A null argument throws at data.Length, and an empty one gives an empty array.
        Data = new byte[data.Length];
        if (data.Length > 0)
        {
            Array.Copy(data, Data, data.Length);
        }
    }

    public GraphicBitmapSize Size { get; set; }
    public byte[] Data { get; set; }
}

public class GraphicBitmapSize
{
    public GraphicBitmapSize(GraphicId id, ushort width, ushort height)
    {
        Id = id;
        Width = width;
        Height = height;
    }

    public GraphicId Id { get; set; }
    public ushort Width { get; set; }
    public ushort Height { get; set; }
}

public class GraphicProgressState
{
    public ushort TotalLength { get; set; }
    public ushort CurrentLength { get; set; }
    public ushort Offset { get; set; }
    public bool Initialising { get; set; }
}
