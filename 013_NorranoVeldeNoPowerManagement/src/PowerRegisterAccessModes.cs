namespace Norrano.VeldeNo.PowerManagement
{
    /// <summary>
    /// The SMBus transfer a register is read and written with: byte, word (16-bit) or block.
    /// </summary>
    public enum PowerRegisterAccessModes
    {
        Byte = 0,
        Word,
        Block
    }
}
