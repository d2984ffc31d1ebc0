/*
 * Exposes the measurement program's read and command endpoints as ASP.NET Web API controllers,
 * each a thin pass-through to the IAPIRequestInterface instance given to its constructor. Web API
 * matches a request to an action by its attribute route and binds the route segments to
 * parameters. The action forwards them to the matching IAPIRequestInterface method and returns
 * that result for serialization. The injected interface is the only state a controller holds.
 * Every action that calls the interface wraps the call in the same try/catch: an exception is
 * written to LogError.logger as two lines, message then stack trace, and the action returns its
 * starting value (null, or an empty string for text results) instead of failing the request.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Communication.APICommunication
{
    /// <summary>
    /// Routes that begin with "~/" are absolute, so Web API does not apply this prefix to them;
    /// each full route already spells the whole path, which means editing the prefix alone moves no
    /// endpoint.
    /// </summary>
    [RoutePrefix("api/v1/DRO")]
    public class DROController : ApiController
    {
        /// <summary>
        /// Assigned once in the constructor and used by every action of this controller; it is the
        /// only path from these endpoints to the data.
        /// </summary>
        private readonly IAPIRequestInterface _requestInterface;

        /// <summary>
        /// There is no parameterless constructor, so Web API can only create this controller when
        /// its dependency resolver can supply an IAPIRequestInterface.
        /// </summary>
        public DROController(IAPIRequestInterface publishedData)
        {
            _requestInterface = publishedData;
        }

        /// <summary>
        /// GET /api/v1/DRO returns the whole DRO snapshot; when GetDRO throws, droContent is still
        /// null, and the client receives a successful response whose body is null.
        /// </summary>
        [Route("~/api/v1/DRO")]
        public DROContent Get()
        {
            DROContent droContent = null;
            try
            {
                droContent = _requestInterface.GetDRO();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return droContent;
        }

        /// <summary>
        /// The single {Request} segment is handed to GetDRO(string) as raw text with no check here,
        /// so the meaning of the string lies entirely with that method; e.g. /api/v1/DRO/X calls
        /// GetDRO("X").
        /// </summary>
        [Route("~/api/v1/DRO/{Request}")]
        public string Get(string Request)
        {
            // Starting from string.Empty rather than null means a failed lookup answers with an
            // empty string.
            string droContent = string.Empty;
            try
            {
                droContent = _requestInterface.GetDRO(Request);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return droContent;
        }
    }

    /// <summary>
    /// Besides the System routes, this controller also serves /api/v1/Settings/{Request} and
    /// /api/v1/Sync, which lie outside its prefix and only work because those routes are absolute.
    /// </summary>
    [RoutePrefix("api/v1/System")]
    public class SystemController : ApiController
    {
        private readonly IAPIRequestInterface _requestInterface;

        public SystemController(IAPIRequestInterface publishedData)
        {
            _requestInterface = publishedData;
        }

        [Route("~/api/v1/System")]
        public SystemInfo Get()
        {
            // Stays null if GetSystem throws, and that null is what the client receives.
            SystemInfo system = null;
            try
            {
                system = _requestInterface.GetSystem();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return system;
        }


        /// <summary>
        /// Same pattern as the DRO text endpoint: the segment goes to GetSystem(string) unchanged,
        /// and a failure yields an empty string.
        /// </summary>
        [Route("~/api/v1/System/{Request}")]
        public string Get(string Request)
        {
            string system = string.Empty;
            try
            {
                system = _requestInterface.GetSystem(Request);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return system;
        }

        /// <summary>
        /// The Get prefix in the name would already select GET by convention, so [HttpGet] restates
        /// it explicitly; on failure the list stays null rather than empty.
        /// </summary>
        [HttpGet]
        [Route("~/api/v1/Settings/{Request}")]
        public List<SystemSetting> GetSettings(string Request)
        {
            List<SystemSetting> settings = null;
            try
            {
                settings = _requestInterface.GetSystemSettings(Request);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return settings;
        }


        /// <summary>
        /// Without [HttpGet] this action would accept POST only, because Web API falls back to POST
        /// for action names that do not start with an HTTP verb.
        /// </summary>
        [HttpGet]
        [Route("~/api/v1/Sync")]
        public ModeInformation SyncMode()
        {
            ModeInformation modeInfo = null;
            try
            {
                modeInfo = _requestInterface.GetSyncMode();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return modeInfo;
        }
    }

    /// <summary>
    /// Three GET shapes are told apart by the number of segments. /Point lists names, /Point/{Name}
    /// returns one PointInfo, and /Point/{Name}/{Request} returns an AllNames list for that point;
    /// e.g. /api/v1/Point/P1/X binds Name = "P1" and Request = "X".
    /// </summary>
    [RoutePrefix("api/v1/Point")]
    public class PointController : ApiController
    {
        private readonly IAPIRequestInterface _requestInterface;

        public PointController(IAPIRequestInterface publishedData)
        {
            _requestInterface = publishedData;
        }

        [Route("~/api/v1/Point")]
        public AllNames Get()
        {
            AllNames points = null;
            try
            {
                points = _requestInterface.GetPoint();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return points;
        }

        // GET: Point Information
        [Route("~/api/v1/Point/{Name}")]
        public PointInfo Get(string Name)
        {
            // Stays null if GetPoint(Name) throws; a name that is not found is left entirely to
            // GetPoint to report.
            PointInfo point = null;
            try
            {
                point = _requestInterface.GetPoint(Name);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return point;
        }

        /// <summary>
        /// Chosen over Get(Name) only when both segments are present, since the overloads differ by
        /// parameter count and route.
        /// </summary>
        [Route("~/api/v1/Point/{Name}/{Request}")]
        public AllNames Get(string Name, string Request)
        {
            AllNames request = null;
            try
            {
                request = _requestInterface.GetPoint(Name, Request);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return request;

        }
    }

    /// <summary>
    /// Mirrors PointController with the same three route shapes, except that a single name returns
    /// a PointcloudInfo.
    /// </summary>
    [RoutePrefix("api/v1/Pointcloud")]
    public class PointcloudController : ApiController
    {
        private readonly IAPIRequestInterface _requestInterface;

        public PointcloudController(IAPIRequestInterface publishedData)
        {
            _requestInterface = publishedData;
        }

        [Route("~/api/v1/Pointcloud")]
        public AllNames Get()
        {
            AllNames pointclouds = null;
            try
            {
                pointclouds = _requestInterface.GetPointcloud();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return pointclouds;
        }

        // GET: Pointcloud Information
        [Route("~/api/v1/Pointcloud/{Name}")]
        public PointcloudInfo Get(string Name)
        {
            PointcloudInfo pointcloud = null;
            try
            {
                pointcloud = _requestInterface.GetPointcloud(Name);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return pointcloud;
        }

        /// <summary>
        /// Name and Request reach GetPointcloud(Name, Request) unchanged; the result is a name
        /// list, not a PointcloudInfo.
        /// </summary>
        [Route("~/api/v1/Pointcloud/{Name}/{Request}")]
        public AllNames Get(string Name, string Request)
        {
            AllNames request = null;
            try
            {
                request = _requestInterface.GetPointcloud(Name, Request);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return request;

        }

    }

    /// <summary>
    /// Lists features, returns one by name, filters by type, and runs a named request on one
    /// feature.
    /// </summary>
    [RoutePrefix("api/v1/Feature")]
    public class FeatureController : ApiController
    {
        private readonly IAPIRequestInterface _requestInterface;

        public FeatureController(IAPIRequestInterface publishedData)
        {
            _requestInterface = publishedData;
        }

        [Route("~/api/v1/Feature")]
        public AllNames Get()
        {
            AllNames features = null;
            try
            {
                features = _requestInterface.GetFeature();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return features;
        }

        // GET: Feature Information
        [Route("~/api/v1/Feature/{Name}")]
        public FeatureInfo Get(string Name)
        {
            FeatureInfo feature = null;
            try
            {
                feature = _requestInterface.GetFeature(Name);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return feature;
        }

        /// <summary>
        /// The literal segment Type outranks the {Name} parameter in attribute-route precedence, so
        /// /api/v1/Feature/Type/X reaches this action and not Get(Name, Request) with Name =
        /// "Type".
        /// </summary>
        [HttpGet]
        [Route("~/api/v1/Feature/Type/{Type}")]
        public AllNames GetType(string Type)
        {
            AllNames feature = null;
            try
            {
                // The conversion of the route text to FeatureType sits inside the try, so any
                // exception it raises ends in the catch with a null result, just as a failed
                // lookup does.
                API.Globals.FeatureType fType = Type.ToEnum<API.Globals.FeatureType>();
                // This is the GetFeature overload that takes a FeatureType; the other actions use
                // the string overloads.
                feature = _requestInterface.GetFeature(fType);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return feature;
        }


        /// <summary>
        /// Two free segments after Feature; paths whose first segment is the literal Type go to
        /// GetType instead, as described above.
        /// </summary>
        [Route("~/api/v1/Feature/{Name}/{Request}")]
        public AllNames Get(string Name, string Request)
        {
            AllNames request = null;
            try
            {
                request = _requestInterface.GetFeature(Name, Request);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return request;

        }
        public void Delete(int id)
        {
        }
    }

    /// <summary>
    /// Alignment routes nest by position, then frame, and the deepest level returns an
    /// AlignmentInfo instead of a name list.
    /// </summary>
    [RoutePrefix("api/v1/Alignment")]
    public class AlignmentController : ApiController
    {
        private readonly IAPIRequestInterface _requestInterface;

        public AlignmentController(IAPIRequestInterface publishedData)
        {
            _requestInterface = publishedData;
        }

        // Get Alignments in the list
        [Route("~/api/v1/Alignment")]
        public AllNames Get()
        {
            AllNames alignments = null;
            try
            {
                alignments = _requestInterface.GetAlignment();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return alignments;
        }

        // GET Alignments for a position
        [Route("~/api/v1/Alignment/{Position}")]
        public AllNames Get(string Position)
        {
            AllNames alignments = null;
            try
            {
                alignments = _requestInterface.GetAlignment(Position);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return alignments;
        }

        // GET: Alignment Information
        [Route("~/api/v1/Alignment/{Position}/{Frame}")]
        public AlignmentInfo Get(string Position, string Frame)
        {
            AlignmentInfo alignment = null;
            try
            {
                // Both segments pass through as raw strings; e.g. /api/v1/Alignment/A/B calls
                // GetAlignment("A", "B").
                alignment = _requestInterface.GetAlignment(Position, Frame);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return alignment;
        }

        public void Delete(int id)
        {
        }
    }

    /// <summary>
    /// Serves the colormap name list and a single colormap's details by name, following the same
    /// null-on-failure pattern.
    /// </summary>
    [RoutePrefix("api/v1/Colormap")]
    public class ColorMapController : ApiController
    {
        private readonly IAPIRequestInterface _requestInterface;

        public ColorMapController(IAPIRequestInterface publishedData)
        {
            _requestInterface = publishedData;
        }

        // GET all Colormaps in the list
        [Route("~/api/v1/Colormap")]
        public AllNames Get()
        {
            AllNames colorMaps = null;
            try
            {
                colorMaps = _requestInterface.GetColorMap();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return colorMaps;
        }

        // GET Colormap info
        [Route("~/api/v1/Colormap/{Name}")]
        public ColorMapInfo Get(string Name)
        {
            ColorMapInfo colorMap = null;
            try
            {
                colorMap = _requestInterface.GetColorMap(Name);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return colorMap;
        }

        public void Delete(int id)
        {
        }
    }

    /// <summary>
    /// Offers only the list of CAD model names; this controller has no per-name route.
    /// </summary>
    [RoutePrefix("api/v1/CAD")]
    public class CADController : ApiController
    {
        private readonly IAPIRequestInterface _requestInterface;

        public CADController(IAPIRequestInterface publishedData)
        {
            _requestInterface = publishedData;
        }

        // GET CAD models in the list
        [Route("~/api/v1/CAD")]
        public AllNames Get()
        {
            AllNames cads = null;
            try
            {
                cads = _requestInterface.GetCAD();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return cads;
        }

        public void Delete(int id)
        {
        }
    }

    /// <summary>
    /// Serves the path name list and a single path's details; a failed lookup returns null.
    /// </summary>
    [RoutePrefix("api/v1/Path")]
    public class PathController : ApiController
    {
        private readonly IAPIRequestInterface _requestInterface;

        public PathController(IAPIRequestInterface publishedData)
        {
            _requestInterface = publishedData;
        }

        // GET all Paths in the list
        [Route("~/api/v1/Path")]
        public AllNames Get()
        {
            AllNames paths = null;
            try
            {
                paths = _requestInterface.GetPath();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return paths;
        }

        // GET Path info
        [Route("~/api/v1/Path/{Name}")]
        public PathInfo Get(string Name)
        {
            PathInfo path = null;
            try
            {
                path = _requestInterface.GetPath(Name);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return path;
        }

        public void Delete(int id)
        {
        }
    }

    /// <summary>
    /// Offers only the list of report names.
    /// </summary>
    [RoutePrefix("api/v1/Report")]
    public class ReportController : ApiController
    {
        private readonly IAPIRequestInterface _requestInterface;

        public ReportController(IAPIRequestInterface publishedData)
        {
            _requestInterface = publishedData;
        }

        // GET all Reports in the list
        [Route("~/api/v1/Report")]
        public AllNames Get()
        {
            AllNames reports = null;
            try
            {
                reports = _requestInterface.GetReport();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return reports;
        }

        public void Delete(int id)
        {
        }
    }

    /// <summary>
    /// Serves the relationship name list and a single relationship's details by name.
    /// </summary>
    [RoutePrefix("api/v1/Relationship")]
    public class RelationshipController : ApiController
    {
        private readonly IAPIRequestInterface _requestInterface;

        public RelationshipController(IAPIRequestInterface publishedData)
        {
            _requestInterface = publishedData;
        }

        // GET all Relationships in the list
        [Route("~/api/v1/Relationship")]
        public AllNames Get()
        {
            AllNames relationships = null;
            try
            {
                relationships = _requestInterface.GetRelationship();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return relationships;
        }

        // GET Relationship info
        [Route("~/api/v1/Relationship/{Name}")]
        public RelationshipInfo Get(string Name)
        {
            RelationshipInfo relationship = null;
            try
            {
                relationship = _requestInterface.GetRelationship(Name);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return relationship;
        }

        public void Delete(int id)
        {
        }
    }

    #region JSON Control Classes

    /// <summary>
    /// POST hands a ScriptCommand to PostCommand, and GET /Commands/{TaskID} asks GetTask about a
    /// task by number; both answer with a CommandResponse, or null when the call throws.
    /// </summary>
    [RoutePrefix("api/v1/Commands")]
    public class CommandsController : ApiController
    {
        private readonly IAPIRequestInterface _requestInterface;

        public CommandsController(IAPIRequestInterface publishedData)
        {
            _requestInterface = publishedData;
        }


        // GET: Get the status of a running task
        [Route("~/api/v1/Commands/{TaskID}")]
        public CommandResponse Get(int TaskID)
        {
            CommandResponse response = null;
            try
            {
                response = _requestInterface.GetTask(TaskID);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return response;
        }

        // POST: Send commands to perform measurements and other tasks
        [Route("~/api/v1/Commands")]
        public CommandResponse Post([FromBody] ScriptCommand Body)
        {
            CommandResponse response = null;
            try
            {
                response = _requestInterface.PostCommand(Body);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Messagae: " + e.Message);
                LogError.logger.Error("Exception Stack Tracke " + e.StackTrace);
            }

            return response;
        }
    }
    #endregion

}
