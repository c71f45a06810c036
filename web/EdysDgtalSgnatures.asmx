<%@ WebService Language="C#" Class="EdysDgtalSgnatures" %>
