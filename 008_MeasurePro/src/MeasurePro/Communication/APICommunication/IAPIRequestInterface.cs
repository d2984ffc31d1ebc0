/*
 * Declares the queries and commands that an API request handler must answer. DRO and system data
 * each come in two forms: a typed result with no argument, and a string-in, string-out form.
 * Point, point cloud and feature queries each have three overloads: no argument returns AllNames,
 * a name returns that item's info object, and a name plus an info string returns AllNames again.
 * PostCommand takes a ScriptCommand and GetTask takes an integer task id, and both return a
 * CommandResponse.
 */
using System;
using System.Collections.Generic;

using API.Globals;
namespace MeasurePro.Communication.APICommunication
{
    public interface IAPIRequestInterface
    {
        DROContent GetDRO();
        String GetDRO(String request);
        SystemInfo GetSystem();
        String GetSystem(String request);
        List<SystemSetting> GetSystemSettings(string request);
        ModeInformation GetSyncMode();
        AllNames GetPoint();
        PointInfo GetPoint(string name);
        AllNames GetPoint(string name, string info);
        AllNames GetPointcloud();
        PointcloudInfo GetPointcloud(string name);
        AllNames GetPointcloud(string name, string info);
        AllNames GetFeature();
        FeatureInfo GetFeature(string name);
        AllNames GetFeature(string name, string info);
        AllNames GetFeature(FeatureType type);
        AllNames GetAlignment();
        AllNames GetAlignment(string request);
        AlignmentInfo GetAlignment(string request, string name);
        AllNames GetColorMap();
        ColorMapInfo GetColorMap(string name);
        AllNames GetCAD();
        AllNames GetPath();
        PathInfo GetPath(string name);
        AllNames GetReport();
        AllNames GetRelationship();
        RelationshipInfo GetRelationship(string name);
        CommandResponse PostCommand(ScriptCommand body);
        CommandResponse GetTask(int taskID);
    }
}
