/*
 * Carries the outcome of setup tasks. TaskResult collects error and warning strings, and
 * ValidationTaskResult adds structured ValidationError entries, each with a type, a category and
 * the node component it concerns. Static factories build a result that starts with a single
 * message. Merge folds another validation result's errors, warnings and validation errors into
 * this one, so the findings of several checks end up in one result.
 */
using System.Collections.Generic;
using DataONTAP.SystemSetup.Model;
using System.Linq;

namespace DataONTAP.SystemSetup.Tasks
{
  /// <summary>
  /// The outcome of a task: it succeeded unless it holds an error; warnings do not make it fail.
  /// </summary>
  public class TaskResult
  {
    private readonly List<string> _errors = new List<string>();
    private readonly List<string> _warnings = new List<string>();

    /// <summary>
    /// Both lists are returned directly, so callers and Merge can add to them without going through
    /// AddError or AddWarning.
    /// </summary>
    public List<string> Errors { get { return _errors; } }
    public List<string> Warnings { get { return _warnings; } }

    public bool Successful { get { return _errors.Count == 0; } }

    public static TaskResult Success()
    {
      return new TaskResult();
    }

    public static TaskResult Fail(string error)
    {
      var result = new TaskResult();
      result.AddError(error);
      return result;
    }

    public static TaskResult Warn(string warning)
    {
      var result = new TaskResult();
      result.AddWarning(warning);
      return result;
    }

    public void AddError(string error)
    {
      _errors.Add(error);
    }

    public void AddWarning(string warning)
    {
      _warnings.Add(warning);
    }
  }

  public class ValidationTaskResult : TaskResult
  {
    private readonly List<ValidationError> _validationErrors = new List<ValidationError>();

    public IList<ValidationError> ValidationErrors { get { return _validationErrors; } }
    public bool HasValidationErrors { get { return _validationErrors.Count > 0; } }

    /// <summary>
    /// Records the warning text and also the validation error, so a warning can carry a category
    /// while the result stays successful.
    /// </summary>
    public static ValidationTaskResult Warn(ValidationError warning, string text)
    {
      var result = new ValidationTaskResult();
      result.AddWarning(text);
      result.AddValidationError(warning);
      return result;
    }

    public static ValidationTaskResult Warn(string text)
    {
      var result = new ValidationTaskResult();
      result.AddWarning(text);
      return result;
    }

    public static ValidationTaskResult Fail(ValidationError error, string text)
    {
      var result = new ValidationTaskResult();
      result.AddError(text);
      // A null error is skipped, so the text alone still makes the result fail.
      if (error != null)
      {
        result.AddValidationError(error);
      }
      return result;
    }

    /// <summary>
    /// Adds only a validation error with no error text, so Successful stays true while
    /// HasValidationErrors is true; callers need to check both.
    /// </summary>
    public static ValidationTaskResult Fail(ValidationError error)
    {
      var result = new ValidationTaskResult();
      result.AddValidationError(error);
      return result;
    }

    public static ValidationTaskResult Fail(string text)
    {
      var result = new ValidationTaskResult();
      result.AddError(text);
      return result;
    }

    public static ValidationTaskResult Success()
    {
      return new ValidationTaskResult();
    }

    public void AddValidationError(ValidationError error)
    {
      _validationErrors.Add(error);
    }

    /// <summary>
    /// True only when there is at least one validation error and every one has the given category;
    /// an empty list gives false. Categories are compared with ==, so an entry holding PortsDown |
    /// InterfaceMissing (3) does not count as PortsDown (1).
    /// </summary>
    public bool HasOnly(ValidationError.ErrorCategory category)
    {
      return _validationErrors.All(err => err.Category == category) && _validationErrors.Any();
    }

    public bool HasAlso(ValidationError.ErrorCategory category)
    {
      return _validationErrors.Any(err => err.Category == category);
    }

    public void Merge(ValidationTaskResult another)
    {
      // A null result is ignored, so merging an optional result needs no check by the caller.
      if (another == null)
      {
        return;
      }
      Errors.AddRange(another.Errors);
      Warnings.AddRange(another.Warnings);
      _validationErrors.AddRange(another.ValidationErrors);
    }
  }

  public class ValidationError
  {
    public enum ErrorType
    {
      Warning,
      Error
    }

    /// <summary>
    /// Values are powers of two, so categories can combine into one value; for example, PortsDown |
    /// SwitchProblems is 5.
    /// </summary>
    [System.Flags]
    public enum ErrorCategory
    {
      None = 0,
      PortsDown = 1,
      InterfaceMissing = 2,
      SwitchProblems = 4,
      MissingPartnerNode = 8,
      InvalidVersion = 16,
      MismatchedPartnerPorts = 32
    }

    /// <summary>
    /// Component takes the node's name. Type starts as Error and can be changed later through its
    /// setter.
    /// </summary>
    public ValidationError(ErrorCategory category, ControllerContextBase nodeContext)
    {
      Component = nodeContext.Name;
      Type = ErrorType.Error;
      Category = category;
    }
    
    public ValidationError(ErrorCategory category)
    {
      // Used when the error is not tied to any node, so Component is left empty.
      Component = "";
      Type = ErrorType.Error;
      Category = category;
    }

    // The type of error this is.
    public ErrorType Type { get; set; }
    // The category of error this is.
    public ErrorCategory Category { get; set; }
    // The short description of the highlighted alert.
    public string Alert { get; set; }
    // An explanation as to what the problem might be.
    public string Issue { get; set; }
    // Who/what has the issue.
    public string Component { get; set; }
    // What the user should do in order to remedy the problem.
    public string CorrectiveAction { get; set; }
  }

}
