// IL.cs
using System.Reflection;
using System.Reflection.Emit;
namespace NorviRo
{
    /// <summary>
    /// Base record for one decoded instruction: the method it belongs to, its offset and its
    /// opcode; each subclass adds the operand for one kind.
    /// </summary>
    internal class ILInstruction
    {
        public MethodBase    m_MethodBase = null;
        public int             m_Offset       = 0;
        public OpCode        m_Opcode       = OpCodes.Nop;
        public ILInstruction(MethodBase p_Mb,int p_Offset,OpCode p_Opcode)
        {
            m_MethodBase = p_Mb;
            m_Offset = p_Offset;
            m_Opcode = p_Opcode;
        }
    }
    /// <summary>
    /// Used for opcodes that carry no operand, so it adds nothing to the base.
    /// </summary>
    internal class ILInlineNone : ILInstruction
    {
        public ILInlineNone(MethodBase p_Mb,int p_Offset,OpCode p_Opcode) : base(p_Mb,p_Offset,p_Opcode)
        {
        }
    }
    internal class ILInlineBrTarget : ILInstruction
    {
        /// <summary>
        /// Raw 32-bit branch operand as passed in; no absolute target offset is computed here.
        /// </summary>
        public int m_Delta = 0;
        public ILInlineBrTarget(MethodBase p_Mb,int p_Offset,OpCode p_Opcode, int p_Delta) : base(p_Mb,p_Offset,p_Opcode)
        {
            m_Delta = p_Delta;
        }
    }
    internal class ILShortInlineBrTarget : ILInstruction
    {
        /// <summary>
        /// Raw signed 8-bit branch operand, so unlike m_Delta it is limited to -128..127.
        /// </summary>
        public sbyte m_ShortDelta = 0;
        public ILShortInlineBrTarget(MethodBase p_Mb,int p_Offset,OpCode p_Opcode,sbyte p_ShortDelta) : base(p_Mb,p_Offset,p_Opcode)
        {
            m_ShortDelta = p_ShortDelta;
        }
    }
    internal class ILConstant: ILInstruction
    {
        public ILConstant(MethodBase p_Mb,int p_Offset,OpCode p_Opcode,object p_Value) : base(p_Mb,p_Offset,p_Opcode)
        {
        }
    }
    internal class ILMetaDataToken : ILInstruction
    {
        /// <summary>
        /// Metadata token kept as a plain int and not resolved to a member here; the subclasses
        /// below add no members of their own, only a type that names the kind of token.
        /// </summary>
        public int            m_Token       = 0;
        public ILMetaDataToken(MethodBase p_Mb,int p_Offset,OpCode p_Opcode,int p_Token) : base(p_Mb,p_Offset,p_Opcode)
        {
            m_Token = p_Token;
        }
    }
    internal class ILField : ILMetaDataToken
    {
        public ILField(MethodBase p_Mb,int p_Offset,OpCode p_Opcode,int p_Token) : base(p_Mb,p_Offset,p_Opcode,p_Token)
        {
        }
    }
    internal class ILVar : ILMetaDataToken
    {
        /// <summary>
        /// The ushort operand is widened to int for the base, so m_Token always falls within
        /// 0..65535 for this kind.
        /// </summary>
        public ILVar(MethodBase p_Mb,int p_Offset,OpCode p_Opcode,ushort p_Token) : base(p_Mb,p_Offset,p_Opcode,p_Token)
        {
        }
    }
    internal class ILInlineMethod : ILMetaDataToken
    {
        public ILInlineMethod(MethodBase p_Mb,int p_Offset,OpCode p_Opcode,int p_Token) : base(p_Mb,p_Offset,p_Opcode,p_Token)
        {
        }
    }
    internal class ILType : ILMetaDataToken
    {
        public ILType(MethodBase p_Mb,int p_Offset,OpCode p_Opcode,int p_Token) : base(p_Mb,p_Offset,p_Opcode,p_Token)
        {
        }
    }
    internal class ILInlineSwitch : ILInstruction
    {
        /// <summary>
        /// Holds the caller's array itself, so later changes to that array show through here; it
        /// stays null if null was passed.
        /// </summary>
        public int[]            m_Deltas     = null;
        public ILInlineSwitch(MethodBase p_Mb,int p_Offset,OpCode p_Opcode,int[] p_Deltas)
        : base(p_Mb,p_Offset,p_Opcode)
        {
            m_Deltas = p_Deltas;
        }
    }
}
