namespace DalnoZo.Radical
{
    public static partial class Pure3D
    {
        public partial class Chunk
        {
            public partial class DataData : Data
            {
                public override object Clone()
                {
                    DataData Data = (DataData)base.Clone();

                    Data.Data = (byte[])Data.Data.Clone();

                    return Data;
                }
            }
        }
    }
}
