/*
 * Callers test a source with CanTranslate, then Translate fills the target.
 */
using IxlaNex;

namespace Quarino.Wizard
{
    public interface IFigureTranslater
    {
        bool CanTranslate(QuarinoDocument figure);
        void Translate(QuarinoDocument fromFigure, QuarinoDocument toFigure);
    }
}
