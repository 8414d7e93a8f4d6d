namespace FlashLib
{
    /// <summary>
    /// Opcode bytes written into SWF action records. Codes of 0x80 and above carry a length and a
    /// data payload after the opcode byte; codes below 0x80 are a single byte.
    /// </summary>
    public enum ACTION_ID : int
    {
        // version 4 opcodes (corresponding to SWF 4 and later).
        END                           = 0x00, // Yes	Yes	Marks the end of a block of actions.
        NEXT_FRAME                    = 0x04, // Yes	Yes	Equivalent to nextFrame().
        PREVIOUS_FRAME                = 0x05, // Yes	Yes	Equivalent to prevFrame().
        PLAY                          = 0x06, // Yes	Yes	Equivalent to play().
        STOP                          = 0x07, // Yes	Yes	Equivalent to stop().
        TOGGLE_QUALITY                = 0x08, // Yes	Yes	Equivalent to toggleQuality().
        STOP_SOUND                    = 0x09, // Yes	Yes	Equivalent to stopSound().
        ADD                           = 0x0A, // Yes	Yes	Equivalent to ((number) + (number)).
        SUBTRACT                      = 0x0B, // Yes	Yes	Equivalent to ((number) - (number)).
        MULTIPLY                      = 0x0C, // Yes	Yes	Equivalent to ((number) * (number)).
        DIVIDE                        = 0x0D, // Yes	Yes	Equivalent to ((number) / (number)).
        EQUAL                         = 0x0E, // Yes	Yes	Equivalent to ((number) == (number)).
        LESS                          = 0x0F, // Yes	Yes	Equivalent to ((number) < (number)).
        LOGICAL_AND                   = 0x10, // Yes	Yes	Equivalent to ((number) && (number)).
        LOGICAL_OR                    = 0x11, // Yes	Yes	Equivalent to ((number) || (number)).
        LOGICAL_NOT                   = 0x12, // Yes	Yes	Equivalent to (! (number)).
        STRING_EQUAL                  = 0x13, // Yes	Yes	Equivalent to ((string) eq (string)).
        STRING_LENGTH                 = 0x14, // Yes	Yes	Equivalent to stringLength().
        SUBSTRING                     = 0x15, // Yes	Yes	Equivalent to substring().
        /// <summary>
        /// Stack operations pop their operands and push their result, so the order of pushes before
        /// an opcode decides the operand order.
        /// </summary>
        POP                           = 0x17, // Yes	Yes	Equivalent to constants\pop.
        INTEGRAL_PART                 = 0x18, // Yes	Yes	Equivalent to int().
        GET_VARIABLE                  = 0x1C, // Yes	Yes	Equivalent to eval().
        SET_VARIABLE                  = 0x1D, // Yes	Yes	Equivalent to set().
        SET_TARGET_DYNAMIC            = 0x20, // Yes	Yes	equivalent to tellTarget, but takes a dynamic argument
        CONCATENATE_STRINGS           = 0x21, // Yes	Yes	equivalent to string concatenation +, concatenates two strings
        GET_PROPERTY                  = 0x22, // Yes	Yes	Equivalent to getProperty().
        SET_PROPERTY                  = 0x23, // Yes	Yes	Equivalent to setProperty().
        DUPLICATE_SPRITE              = 0x24, // Yes	Yes	Equivalent to duplicateMovieClip().
        REMOVE_SPRITE                 = 0x25, // Yes	Yes	Equivalent to removeMovieClip().
        TRACE                         = 0x26, // Yes	Yes	Equivalent to trace().
        START_DRAG                    = 0x27, // Yes	Yes	Equivalent to startDrag().
        STOP_DRAG                     = 0x28, // Yes	Yes	Equivalent to stopDrag().
        STRING_LESS_THAN              = 0x29, // Yes	Yes	Compare strings, such as ((string) < (string)).
        THROW                         = 0x2A, // Yes	Yes	throw an exception, ECMA-262 edition 4 (proposed)
        CAST_OBJECT                   = 0x2B, // Yes	Yes	cast an object, ECMA-262 edition 4 (proposed)
        /// <summary>
        /// IMPLEMENTS and FSCOMMAND2 share the value 0x2C, so a switch over this enum cannot have a
        /// case for both, and converting 0x2C back to a name gives either one.
        /// </summary>
        IMPLEMENTS                    = 0x2C, // Yes	Yes	declare that an object implements an interface, ECMA-262 edition 4 (proposed). Equivalent to FSCommand2.
        FSCOMMAND2                    = 0x2C, // Yes	Yes	States its functionality under a different context.

        // version 5 opcodes.
        RANDOM                        = 0x30, // Yes	Yes	Equivalent to random().
        STRING_LENGTH_MULTIBYTE       = 0x31, // Yes	Yes	Equivalent to mbstringlength(), from the ColdFusion developer documentation:
        ORD                           = 0x32, // Yes	Yes	Equivalent to ord(). From the ColdFusion developer documentation: Converts a character to its ASCII numeric equivalent, and returns that number. ord() calls it from the ActionScript library of function definitions.
        CHR                           = 0x33, // Yes	Yes	Equivalent to chr(). From the ColdFusion developer documentation: Converts ASCII numeric codes to the characters that they represent and returns those characters. chr() calls it from the ActionScript library of function definitions.
        GET_TIMER                     = 0x34, // Yes	Yes	Equivalent to getTimer().
        SUBSTRING_MULTIBYTE           = 0x35, // Yes	Yes	Multibyte version of substring().
        ORD_MULTIBYTE                 = 0x36, // Yes	Yes	Multibyte version of ord(). From the ColdFusion developer documentation: Converts a character to its multibyte ASCII numeric equivalent, and returns that number. mbchr() calls it from the ActionScript library of function definitions.
        CHR_MULTIBYTE                 = 0x37, // Yes	Yes	Multibyte version of chr(). From the ColdFusion developer documentation: Converts multibyte ASCII numeric codes to the multibyte characters that they represent and returns those characters. mbchr() calls it from the ActionScript library of function definitions.
        DELETE                        = 0x3A, // Yes	Yes	Equivalent to delete(old syntax).
        DELETE_ALL                    = 0x3B, // Yes	Yes	Equivalent to delete2(new syntax).
        SET_LOCAL_VARIABLE            = 0x3C, // Yes	Yes	Equivalent to var.
        CALL_FUNCTION                 = 0x3D, // Yes	Yes	Equivalent to functioncall().
        RETURN                        = 0x3E, // Yes	Yes	Equivalent to return.
        MODULO                        = 0x3F, // Yes	Yes	Equivalent to mod().
        NEW                           = 0x40, // Yes	Yes	Equivalent to new(), new object creation.
        DECLARE_LOCAL_VARIABLE        = 0x41, // Yes	Yes	Directive, as opposed to var, which is an operator. Introduced in Flash 7.
        DECLARE_ARRAY                 = 0x42, // Yes	Yes	declares an array from the stack, ECMA-262 edition 3
        DECLARE_OBJECT                = 0x43, // Yes	Yes	declares an object from the stack, ECMA-262 edition 3
        TYPE_OF                       = 0x44, // Yes	Yes	equivalent to typeof(), ECMA-262 edition 3
        GET_TARGET                    = 0x45, // Yes	Yes	equivalent to targetPath(), ECMA-262 edition 3, specification 13.1.2
        ENUMERATE                     = 0x46, // Yes	Yes	equivalent to enumeration, ECMA-262 edition 3, specification 12.6.4
        ADD_TYPED                     = 0x47, // Yes	Yes	addition operator, ECMA-262 edition 3, specification 11.6.1
        LESS_THAN_TYPED               = 0x48, // Yes	Yes	less-than operator, ECMA-262 edition 3, specification 11.8.1
        EQUAL_TYPED                   = 0x49, // Yes	Yes	equality operator, ECMA-262 edition 3, specification 11.9.3
        NUMBER                        = 0x4A, // Yes	Yes	converts the argument to a number
        STRING                        = 0x4B, // Yes	Yes	converts the argument to a string
        DUPLICATE                     = 0x4C, // Yes	Yes	duplicates the first element on the stack and pushes it on the stack
        SWAP                          = 0x4D, // Yes	Yes	Swaps the places of the two topmost elements on the stack
        GET_MEMBER                    = 0x4E, // Yes	Yes	get a[b], ECMA-262 edition 3, specification 11.2.1
        SET_MEMBER                    = 0x4F, // Yes	Yes	set a[b] = c, ECMA-262 edition 3, specification 11.13.1, when setting the property
        INCREMENT                     = 0x50, // Yes	Yes	equivalent to increment, ECMA-262 edition 3, specification 11.3.1, 11.4.4
        DECREMENT                     = 0x51, // Yes	Yes	equivalent to decrement, ECMA-262 edition 3, specification 11.3.2, 11.4.5
        CALL_METHOD                   = 0x52, // Yes	Yes	equivalent to a.callmethod(b, c, ...), ECMA-262 edition 3, specification 11.2.3
        NEW_METHOD                    = 0x53, // Yes	Yes	equivalent to new a.b(c, ...)
        INSTANCE_OF                   = 0x54, // Yes	Yes	equivalent to instanceof, ECMA-262 edition 4 (draft)
        ENUMERATE_OBJECT              = 0x55, // Yes	Yes	Used to enumerate the properties of an object, equivalent to for..in, ECMA-262 edition 4 (draft)

        // SWF 7 Opcodes
        AND                           = 0x60, // Yes	Yes	Named language operator 'and' returns Boolean result, ECMA-262 edition 4 (draft)
        OR                            = 0x61, // Yes	Yes	Named language operator 'or' returns Boolean result, ECMA-262 edition 4 (draft)
        XOR                           = 0x62, // Yes	Yes	Named language operator 'xor' returns Boolean result, ECMA-262 edition 4 (draft)
        SHIFT_LEFT                    = 0x63, // Yes	Yes	Named language infix operator '<<', ECMA-262 edition 3, specification 11.7.1
        SHIFT_RIGHT                   = 0x64, // Yes	Yes	Named language infix operator '>>', ECMA-262 edition 3, specification 11.7.2
        SHIFT_RIGHT_UNSIGNED          = 0x65, // Yes	Yes	Named language infix operator '>>>', ECMA-262 edition 3, specification 11.7.3
        STRICT_EQUAL                  = 0x66, // Yes	Yes	Strict equality operator, ECMA-262 edition 3, specification 11.9.6
        GREATER_THAN_TYPED            = 0x67, // Yes	Yes	Greater-than operator, no ECMA-262 reference
        STRING_GREATER_THAN           = 0x68, // Yes	Yes	String greater-than op, ECMA-262 edition 4 (proposed)
        EXTENDS                       = 0x69, // Yes	Yes	Extends operator, ECMA-262 edition 4 (proposed)

        // version 3 opcodes (corresponding to SWF 3 and later).
        GOTO_FRAME                    = 0x81, // Yes	Yes	Equivalent to frameGoto_().
        GET_URL                       = 0x83, // Yes	Yes	Equivalent to URLGoto().
        STORE_REGISTER                = 0x87, // Yes	Yes	Equivalent to constants\store.
        DECLARE_DICTIONARY            = 0x88, // Yes	Yes	Equivalent to ENUM_START ... ENUM_END (a clone of DECLARE_ARRAY).
        STRICT_MODE                   = 0x89, // Yes	Yes	Equivalent to check().
        WAIT_FOR_FRAME                = 0x8A, // Yes	Yes	Equivalent to ifFrameLoaded() with a fixed argument. Also known as frameCheck().
        SET_TARGET                    = 0x8B, // Yes	Yes	Equivalent to tellTarget().
        GOTO_LABEL                    = 0x8C, // Yes	Yes	Equivalent to frameGoto_() with a label.
        WAIT_FOR_FRAME_DYNAMIC        = 0x8D, // Yes	Yes	Equivalent to ifFrameLoaded() with a dynamic argument. Also known as frameCheck().
        DECLARE_FUNCTION_256_REGISTER = 0x8E, // Yes	Yes	declares a function with 256 (0xff) registers, the function name and each parameter have a register associated with them
        TRY                           = 0x8F, // Yes	Yes	try {} catch {} finally {}, ECMA-262 edition 3, section 12.14
        WITH                          = 0x94, // Yes	Yes	Equivalent to with() (no reference available).
        /// <summary>
        /// One opcode covers every constant type; each pushed value is preceded by a
        /// PUSH_DATA_ACTION type byte.
        /// </summary>
        PUSH_DATA                     = 0x96, // Yes	Yes	Equivalent to constants\push. This single opcode handles all types of constants for the respective opcode.
        BRANCH_ALWAYS                 = 0x99, // Yes	Yes	Equivalent to _root.gotoAndPlay() .
        GET_URL2                      = 0x9A, // Yes	Yes	Equivalent to _root2.getURL() .
        /// <summary>
        /// DECLARE_FUNCTION_256_REGISTER is the later form of this opcode that also maps parameters
        /// to registers.
        /// </summary>
        DECLARE_FUNCTION              = 0x9B, // Yes	Yes	Declares a short function (see above).
        BRANCH_IF                     = 0x9D, // Yes	Yes	Equivalent to ifTrue() .
        CALL_FRAME                    = 0x9E, // Yes	Yes	Equivalent to callFrame() .
        GOTO_EXPRESSION               = 0x9F  // Yes	Yes	Equivalent to gotoAndPlay() .
    };
}
