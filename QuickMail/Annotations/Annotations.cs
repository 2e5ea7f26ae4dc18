/*
 * Defines marker attributes that carry no logic of their own. Applying one only attaches metadata
 * to a code element. The few that take constructor arguments store them in properties with private
 * setters, so the value is fixed once the attribute is applied. Each attribute declares through
 * AttributeUsage which targets it may decorate and whether it repeats or is inherited. Several
 * ASP.NET MVC markers derive from PathReferenceAttribute and so share its BasePath property.
 */
using System;

namespace QuickMail.Annotations
{
  /// <summary>
  /// Allowed on methods, properties, fields, parameters and delegates, at most once per element,
  /// and inherited by overriding members.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
  public sealed class CanBeNullAttribute : Attribute
  { }

  /// <summary>
  /// Same targets and single-use rule as CanBeNullAttribute, but marking the opposite claim about
  /// null.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
  public sealed class NotNullAttribute : Attribute
  { }

  /// <summary>
  /// Indicates that a method follows printf-style formatting rules.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = false, Inherited = true)]
  public sealed class StringFormatMethodAttribute : Attribute
  {
    /// <summary>
    /// The argument names the parameter that holds the format string; it is stored as given, with
    /// no check that such a parameter exists.
    /// </summary>
    public StringFormatMethodAttribute(string formatParameterName)
    {
      this.FormatParameterName = formatParameterName;
    }

    public string FormatParameterName { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
  public sealed class InvokerParameterNameAttribute : Attribute
  {
    public InvokerParameterNameAttribute()
    {
    }
  }

  [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
  public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
  {
    public NotifyPropertyChangedInvocatorAttribute()
    {
    }

    /// <summary>
    /// Overload that records the name of a parameter; the parameterless constructor leaves
    /// ParameterName null.
    /// </summary>
    public NotifyPropertyChangedInvocatorAttribute(string parameterName)
    {
      this.ParameterName = parameterName;
    }

    public string ParameterName { get; private set; }
  }

  /// <summary>
  /// Indicates that the target element should be localized
  /// </summary>
  [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
  public sealed class LocalizationRequiredAttribute : Attribute
  {
    /// <summary>
    /// Chains to the bool overload with true, so a bare [LocalizationRequired] means Required is
    /// true.
    /// </summary>
    public LocalizationRequiredAttribute()
        : this(true)
    {
    }

    public LocalizationRequiredAttribute(bool required)
    {
      this.Required = required;
    }

    public bool Required { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
  public sealed class CannotApplyEqualityOperatorAttribute : Attribute
  {
  }

  /// <summary>
  /// The attribute is applied to itself with typeof(Attribute), so its own declaration falls under
  /// the base-type rule it expresses; AllowMultiple lets a class list several required base types.
  /// </summary>
  [BaseTypeRequired(typeof(Attribute))]
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
  public sealed class BaseTypeRequiredAttribute : Attribute
  {
    public BaseTypeRequiredAttribute([NotNull] Type baseType)
    {
      BaseType = baseType;
    }

    [NotNull] public Type BaseType { get; private set; }
  }

  /// <summary>
  /// Marks an attribute whose targets count as used even when no code refers to them.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, Inherited = true)]
  public sealed class MeansImplicitUseAttribute : Attribute
  {
  }

  /// <summary>
  /// No AttributeUsage is given, so the defaults apply: any target, once per element, inherited.
  /// Being marked MeansImplicitUse, it counts as used without references.
  /// </summary>
  [MeansImplicitUse]
  public sealed class PublicAPIAttribute : Attribute
  {
    /// <summary>
    /// Leaves Comment null; only the string overload sets it.
    /// </summary>
    public PublicAPIAttribute()
    {
    }

    public PublicAPIAttribute([NotNull] string comment)
    {
      Comment = comment;
    }

    [NotNull]
    public string Comment { get; private set; }
  }

  /// <summary>
  /// A parameter marked with this attribute is instantly evaluated 
  /// somewhere inside the method lifecycle.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
  public sealed class InstantHandleAttribute : Attribute
  {
  }

  /// <summary>
  /// Pure method has no side effects: it does nothing except returning
  /// value.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method, Inherited = true)]
  public sealed class PureAttribute : Attribute
  {
  }

  /// <summary>
  /// Not sealed, unlike the other attributes here, so AspMvcArea, AspMvcPartialView and AspMvcView
  /// derive from it and inherit BasePath.
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public class PathReferenceAttribute : Attribute
  {
    public PathReferenceAttribute()
    {
    }

    /// <summary>
    /// The constructor's own parameter is marked with this same attribute, which flags the base
    /// path as a path too.
    /// </summary>
    public PathReferenceAttribute([PathReference] string basePath)
    {
      BasePath = basePath;
    }

    /// <summary>
    /// Null when the parameterless constructor is used.
    /// </summary>
    [NotNull] public string BasePath { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  public sealed class AspMvcActionAttribute : Attribute
  {
    public AspMvcActionAttribute()
    {
    }

    /// <summary>
    /// Stores the given name as AnonymousProperty; the parameterless overload leaves it null.
    /// </summary>
    public AspMvcActionAttribute([NotNull] string anonymousProperty)
    {
      AnonymousProperty = anonymousProperty;
    }

    [NotNull] public string AnonymousProperty { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcAreaAttribute : PathReferenceAttribute
  {
    /// <summary>
    /// Calls the parameterless base constructor implicitly, so the inherited BasePath stays null
    /// for both overloads of this class.
    /// </summary>
    public AspMvcAreaAttribute()
    {
    }

    public AspMvcAreaAttribute([NotNull] string anonymousProperty)
    {
      AnonymousProperty = anonymousProperty;
    }

    [NotNull] public string AnonymousProperty { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  public sealed class AspMvcControllerAttribute : Attribute
  {
    public AspMvcControllerAttribute()
    {
    }

    public AspMvcControllerAttribute([NotNull] string anonymousProperty)
    {
      AnonymousProperty = anonymousProperty;
    }

    [NotNull] public string AnonymousProperty { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcMasterAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcModelTypeAttribute : Attribute
  {
  }

  /// <summary>
  /// Declares no constructors, so only the parameterless PathReferenceAttribute constructor runs
  /// and BasePath is never set.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
  {
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
  public sealed class AspMvcSupressViewErrorAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcDisplayTemplateAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcEditorTemplateAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Parameter)]
  public sealed class AspMvcTemplateAttribute : Attribute
  {
  }

  /// <summary>
  /// Like AspMvcPartialViewAttribute, it adds no members and leaves the inherited BasePath unset.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
  public sealed class AspMvcViewAttribute : PathReferenceAttribute
  {
  }

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
  public sealed class AspMvcActionSelectorAttribute : Attribute
  {
  }

  /// <summary>
  /// Unlike the other MVC markers, it states Inherited explicitly, though true is also the
  /// AttributeUsage default.
  /// </summary>
  [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
  public sealed class RazorSectionAttribute : Attribute
  {
  }
}
