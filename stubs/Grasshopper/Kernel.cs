// Stand-in for Grasshopper.Kernel (Grasshopper, Rhino's plug-in host, is not served here): the
// members that CobraPrint calls, and a plain host side. A component registers its inputs and
// outputs when it is constructed; the host puts data in its Inputs, calls Solve, and reads the
// Outputs, the Message and the RuntimeMessages.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Rhino.Display;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item, list, tree }

    public enum GH_RuntimeMessageLevel { Error, Warning, Remark }

    public enum GH_Exposure { primary, secondary }

    public abstract class GH_AssemblyInfo
    {
        public virtual string Name { get { return null; } }
        public virtual Bitmap Icon { get { return null; } }
        public virtual string Description { get { return null; } }
        public virtual Guid Id { get { return Guid.Empty; } }
        public virtual string AuthorName { get { return null; } }
        public virtual string AuthorContact { get { return null; } }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool SetData(int index, object data);
    }

    public interface IGH_PreviewArgs
    {
        DisplayPipeline Display { get; }
    }

    /// <summary>The host's preview arguments: a display that records what is drawn.</summary>
    public class GH_PreviewArgs : IGH_PreviewArgs
    {
        readonly DisplayPipeline display = new DisplayPipeline();

        public DisplayPipeline Display { get { return display; } }
    }

    /// <summary>One input or output of a component; an input without data falls back on its default.</summary>
    public class GH_Param
    {
        public string Name, NickName, Description;
        public GH_ParamAccess Access;
        public object Default;
        public readonly List<object> Data = new List<object>();
    }

    public abstract class GH_Component
    {
        public readonly List<GH_Param> Inputs = new List<GH_Param>();
        public readonly List<GH_Param> Outputs = new List<GH_Param>();
        public readonly List<KeyValuePair<GH_RuntimeMessageLevel, string>> RuntimeMessages = new List<KeyValuePair<GH_RuntimeMessageLevel, string>>();

        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
            RegisterInputParams(new GH_InputParamManager(Inputs));
            RegisterOutputParams(new GH_OutputParamManager(Outputs));
        }

        public string Name { get; private set; }
        public string NickName { get; private set; }
        public string Description { get; private set; }
        public string Category { get; private set; }
        public string SubCategory { get; private set; }
        public string Message { get; set; }

        public abstract Guid ComponentGuid { get; }
        public virtual GH_Exposure Exposure { get { return GH_Exposure.primary; } }
        protected virtual Bitmap Icon { get { return null; } }
        public Bitmap Icon_24x24 { get { return Icon; } }
        public virtual BoundingBox ClippingBox { get { return BoundingBox.Empty; } }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);

        public virtual void DrawViewportWires(IGH_PreviewArgs args) { }
        public virtual void DrawViewportMeshes(IGH_PreviewArgs args) { }

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text)
        {
            RuntimeMessages.Add(new KeyValuePair<GH_RuntimeMessageLevel, string>(level, text));
        }

        /// <summary>
        /// Clears the outputs and messages of the last solution and solves the component on its
        /// inputs' data; an exception becomes an error message, as in Grasshopper.
        /// </summary>
        public void Solve()
        {
            RuntimeMessages.Clear();
            Outputs.ForEach(o => o.Data.Clear());
            try
            {
                SolveInstance(new DataAccess(this));
            }
            catch (Exception e)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception: " + e.Message);
            }
        }

        class DataAccess : IGH_DataAccess
        {
            readonly GH_Component component;

            public DataAccess(GH_Component component) { this.component = component; }

            List<object> Values(int index)
            {
                GH_Param input = component.Inputs[index];
                return input.Data.Count > 0 || input.Default == null ? input.Data : new List<object> { input.Default };
            }

            public bool GetData<T>(int index, ref T destination)
            {
                List<object> values = Values(index);
                // An input with no data and no default makes this return false with no message in
                // this stub, whereas Grasshopper warns that the input failed to collect data.
                return values.Count > 0 && Cast(values[0], ref destination);
            }

            public bool GetDataList<T>(int index, List<T> list)
            {
                List<object> values = Values(index);
                foreach (object value in values)
                {
                    T item = default(T);
                    if (!Cast(value, ref item)) { return false; }
                    list.Add(item);
                }
                return values.Count > 0;
            }

            public bool SetData(int index, object data)
            {
                component.Outputs[index].Data.Clear();
                component.Outputs[index].Data.Add(data);
                return true;
            }

            /// <summary>
            /// Hands a curve on as a copy of its own, and text on as a number, an integer or a
            /// boolean where one is asked for.
            /// </summary>
            bool Cast<T>(object value, ref T destination)
            {
                Curve curve = value as Curve;
                if (curve != null) { value = curve.DuplicateCurve(); }
                try
                {
                    string text = value as string;
                    if (text != null && typeof(T) != typeof(string) && typeof(T) != typeof(object))
                    {
                        value = typeof(T) == typeof(bool) ? (object)bool.Parse(text.Trim()) : double.Parse(text, CultureInfo.InvariantCulture);
                    }
                    destination = value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
                {
                    component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Data conversion failed from " + value.GetType().Name + " to " + typeof(T).Name);
                    return false;
                }
            }
        }

        public class GH_InputParamManager
        {
            readonly List<GH_Param> inputs;

            internal GH_InputParamManager(List<GH_Param> inputs) { this.inputs = inputs; }

            int Add(string name, string nickname, string description, GH_ParamAccess access, object @default)
            {
                inputs.Add(new GH_Param { Name = name, NickName = nickname, Description = description, Access = access, Default = @default });
                return inputs.Count - 1;
            }

            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, description, access, null); }
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default) { return Add(name, nickname, description, access, @default); }
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, description, access, null); }
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, description, access, null); }
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, description, access, null); }
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) { return Add(name, nickname, description, access, @default); }
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, description, access, null); }
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) { return Add(name, nickname, description, access, null); }
        }

        public class GH_OutputParamManager
        {
            readonly List<GH_Param> outputs;

            internal GH_OutputParamManager(List<GH_Param> outputs) { this.outputs = outputs; }

            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access)
            {
                outputs.Add(new GH_Param { Name = name, NickName = nickname, Description = description, Access = access });
                return outputs.Count - 1;
            }
        }
    }
}
