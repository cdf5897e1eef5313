/*
 * Holds two values of possibly different types, set once in the constructor and readable only by
 * subclasses through protected getters, which subclasses such as Range expose under their own
 * names.
 */
namespace DaqCentral.Utilities
{
    internal abstract class Pair<T1, T2>
    {
        //-----------------------------------------------------------------------------
        // Variables






        //-- Functions --//
        //-----------------------------------------------------------------------------
        // Initialization

        internal Pair(T1 obj1, T2 obj2)
        {
            _obj1 = obj1;
            _obj2 = obj2;
        }







        //-----------------------------------------------------------------------------
        // Properties

        protected T1 Object1
        {
            get { return _obj1; }
        }

        protected T2 Object2
        {
            get { return _obj2; }
        }






        //-----------------------------------------------------------------------------
        // Variables

        private T1 _obj1;
        /// <summary>
        /// No code writes these fields after construction, so a pair keeps its two values for life.
        /// </summary>
        private T2 _obj2;
    }
}
